// Temporary copy (pending): zalnomex.CallIt.Shared.Database.ItemState belongs to 003; remove once 003 is referenced.
namespace zalnomex.CallIt.Shared.Database {
    public enum ItemState { Unaltered, Unchanged, Added, Changed, Modified, Deleted }
}
