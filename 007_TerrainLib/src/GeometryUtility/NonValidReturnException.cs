namespace GeometryUtility
{
    using System;

    /// <summary>
    /// The exception gets called when a return value without statements is not valid.
    /// </summary>
    public class NonValidReturnException : ApplicationException
    {
        /// <summary>
        /// A constructor.
        /// </summary>
        public NonValidReturnException()
        {

        }

        /// <summary>
        /// A constructor with an user defined message.
        /// </summary>
        /// <param name="msg">It must be a string, which describes the specific information about what causes the exception.</param>
        public NonValidReturnException(string msg)
            : base(msg)
        {

        }

        /// <summary>
        /// A constructor with an user defined message and a certain inner exception.
        /// </summary>
        /// <param name="msg">It must be a string, which describes the specific information about what causes the exception.</param>
        /// <param name="inner">An inner exception.</param>
        public NonValidReturnException(string msg, Exception inner)
            : base(msg, inner)
        {

        }
    }

    /// <summary>
    /// The exception gets called when there is an invalid input.
    /// </summary>
    public class InvalidInputGeometryDataException : ApplicationException
    {
        /// <summary>
        /// A constructor.
        /// </summary>
        public InvalidInputGeometryDataException()
        {

        }

        /// <summary>
        /// A constructor with an user defined message.
        /// </summary>
        /// <param name="msg">It must be a string, which describes the specific information about what causes the exception.</param>
        public InvalidInputGeometryDataException(string msg)
            : base(msg)
        {

        }

        /// <summary>
        /// A constructor with an user defined message and a certain inner exception.
        /// </summary>
        /// <param name="msg">It must be a string, which describes the specific information about what causes the exception.</param>
        /// <param name="inner">An inner exception.</param>
        public InvalidInputGeometryDataException(string msg, Exception inner)
            : base(msg, inner)
        {

        }
    }
}
