/*
 * Four levels where Unset, declared first, is the zero default; Basic to Advanced take 1 to 3.
 */
namespace InstanceHolders {
    enum LevelKind {
        Unset,
        Basic,
        Standard,
        Advanced,
    }
}
