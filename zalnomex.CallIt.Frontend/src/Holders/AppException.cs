namespace Holders
{
    using System;
    
    
    /// <summary>
    /// An exception raised by the application with a descriptive message.
    /// </summary>
    internal sealed class AppException : System.Exception
    {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AppException"/> class.
        /// </summary>
        /// <param name="d">The message that describes the error.</param>
        public AppException(string d) : 
                base(d)
        {
        }
    }
}
