// Stand-in for outside namespaces that src/ names only in `using` lines (TWLib, GkNetSupport, and a namespace
// IFacebook of the Facebook SDK): nothing in them is called. C# keeps no trace of an empty namespace in a
// referenced assembly, so src/Game.csproj compiles this file itself.
namespace TWLib { }
namespace GkNetSupport { }
namespace IFacebook { }
