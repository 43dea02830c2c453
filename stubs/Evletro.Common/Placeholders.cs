// Stand-in placeholders for framework namespaces that the app imports but takes no type from.
namespace Com.Evletro.Common.Http.Basic { public class Placeholder { } }
namespace Com.Evletro.Common.Maps.Basic { public class Placeholder { } }
namespace Com.Evletro.Common.Views.Map { public class Placeholder { } }
namespace Com.Evletro.Common.Views.Departure { public class Placeholder { } }
namespace Com.Evletro.Common.Views.Alert { public class Placeholder { } }
