// Stand-in for NX's assembly NXOpen.dll: only the session a journal starts from.
namespace NXOpen
{
    public class Session
    {
        public static Session GetSession()
        {
            return new Session();
        }
    }
}
