// Stand-in for namespaces of outside packages that the project imports but whose types it does not use (MercuryMessaging, MicroVerse).
namespace MercuryMessaging.Protocols
{
}

namespace JBooth.MicroVerseCore
{
}
