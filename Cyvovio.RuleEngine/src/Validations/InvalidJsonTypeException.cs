using System;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// A selected JSON value is not of the kind the selector needs.
    /// </summary>
    public class InvalidJsonTypeException : Exception
    {
        public InvalidJsonTypeException(string message) : base(message)
        {
        }
    }
}
