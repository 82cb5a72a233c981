// Stand-in for namespaces of outside packages that the game's scripts only name in using lines
// (Firebase.RemoteConfig, P2T, Security, Stores, Assets.AutoComplete.Scripts), not the real
// packages: plain, empty namespace declarations. An empty declaration is enough for C# to accept
// `using X;` (checked with the .NET 10 compiler).

namespace Firebase.RemoteConfig
{
}

namespace P2T
{
}

namespace Security
{
}

namespace Stores
{
}

namespace Assets.AutoComplete.Scripts
{
}
