// FriendGreetComponent, UTFriendGreet and GetGifData import these namespaces but use none of their types.
namespace Jalnetro.Config
{
}

namespace Jalnetro.Modules
{
}

namespace Jalnetro.Tracking
{
}
