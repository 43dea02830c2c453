// Stand-in placeholders for framework namespaces that the app imports but takes no type from.
namespace Com.Evletro.Companion.Views.Favourite { public class Placeholder { } }
namespace Com.Evletro.Companion.Spectee.Util { public class Placeholder { } }
namespace Com.Evletro.Companion.Efa.Views.Map { public class Placeholder { } }
namespace Com.Evletro.Companion.Views.Map.WelcomePage { public class Placeholder { } }
namespace Com.Evletro.Companion.Util.FerryHarbourDistance { public class Placeholder { } }
namespace Mentz.Companion.Util { public class Placeholder { } }
namespace Mentz.Companion.Views { public class Placeholder { } }
