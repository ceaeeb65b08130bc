using System;

namespace Extensions.Attributes
{
    /// <summary>
    /// Marks a serialized field that the editor should warn about while it is unassigned.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class WarningIfNullAttribute : Attribute
    {
        public readonly string Message;

        public WarningIfNullAttribute(string message)
        {
            Message = message;
        }
    }
}
