using System;
using System.Text;

namespace TAP.Utility.Exceptions
{
    /// <summary>
    /// The exception the application shows: a message, or an error code, over the exception
    /// that caused it.
    /// </summary>
    public class SoltetroException : Exception
    {
        public SoltetroException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>The error code it was made from, if any.</summary>
        public string Code { get; set; }
    }

    public interface IExceptionManager
    {
        /// <summary>Wraps the exception under the message shown for it.</summary>
        SoltetroException CreateException(Exception exception, string message);

        /// <summary>An exception for an error code, over the exception that caused it.</summary>
        SoltetroException CreateException(string code, Exception innerException = null);

        /// <summary>The exception and every inner one, one per line, for the log.</summary>
        string ShowTreeException(Exception exception);
    }

    public class ExceptionManager : IExceptionManager
    {
        public static readonly ExceptionManager Instance = new ExceptionManager();

        public SoltetroException CreateException(Exception exception, string message)
        {
            return new SoltetroException(message, exception);
        }

        public SoltetroException CreateException(string code, Exception innerException = null)
        {
            return new SoltetroException(code, innerException) { Code = code };
        }

        public string ShowTreeException(Exception exception)
        {
            var text = new StringBuilder();
            for (var depth = 0; exception != null; depth++, exception = exception.InnerException)
            {
                text.Append(' ', depth * 2).Append(exception.GetType().FullName).Append(": ").AppendLine(exception.Message);
                text.Append(' ', depth * 2).AppendLine(exception.StackTrace);
            }
            return text.ToString();
        }
    }
}
