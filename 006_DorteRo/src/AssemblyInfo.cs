using System.Runtime.CompilerServices;

// The two databases are internal; the tests and the example open them directly.
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("DorteRoExample")]
