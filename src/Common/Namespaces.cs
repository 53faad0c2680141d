// Namespaces of the game's own that some files import but that hold no type in this code.
namespace Common.Http.Request
{
}

namespace Common.Event
{
}

namespace Common.Signals.Event
{
}
