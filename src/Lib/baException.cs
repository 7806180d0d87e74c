using System;
using System.Reflection;

namespace Framework.Lib
{
    /// <summary>
    /// Wraps an exception with the method it was caught in, so the outermost message tells where
    /// and why a call failed.
    /// </summary>
    public class baException : Exception
    {
        public baException(Exception ex, MethodBase method)
            : base(method.DeclaringType.FullName + "." + method.Name + ": " + ex.Message, ex)
        {
        }
    }

    /// <summary>
    /// A baException raised by a controller.
    /// </summary>
    public class baControllerException : baException
    {
        public baControllerException(Exception ex, MethodBase method)
            : base(ex, method)
        {
        }
    }
}
