// The login agents are internal: the tests reach them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
// The sign-in component (stand-in: stubs/Com.daldaTia.iwSingleton) signs in through the agents.
[assembly: InternalsVisibleTo("Com.daldaTia.iwSingleton")]
