/*
 * Two-state enum; Inactive is declared first, so it is the zero default value.
 */
namespace InstanceHolders {
    enum ActivityKind {
        Inactive,
        Active,
    }
}
