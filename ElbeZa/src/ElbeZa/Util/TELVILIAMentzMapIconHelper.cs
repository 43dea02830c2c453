using Com.Evletro.Common.Maps;

namespace ElbeZa.Util
{
    /// <summary>
    /// Map icon helper of this app; it keeps the framework's icons.
    /// </summary>
    public class TELVILIAMentzMapIconHelper : MentzMapIconHelper
    {
    }
}
