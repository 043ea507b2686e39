public static partial class Scenes { static void Lobby() { } static void Store() { } static void StartGame() { } }
