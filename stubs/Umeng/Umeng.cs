// Stand-in for the Umeng analytics SDK. The game's wrapper calls none of its members; the
// namespace is here so that the wrapper builds.
namespace Umeng
{
    public static class GA { }
}
