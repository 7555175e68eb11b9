/*
 * Immutable pair of a property name and the message explaining why that property's value failed
 * validation.
 */
namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public class ValidationError
    {
        public ValidationError(string propertyName, string message)
        {
            PropertyName = propertyName;
            Message = message;
        }

        public string PropertyName { get; private set; }
        public string Message { get; private set; }
    }
}
