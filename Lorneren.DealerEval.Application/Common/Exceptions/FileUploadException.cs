/*
 * Plain exception for upload failures, carrying only an optional message and no status code.
 */
using System;

namespace Lorneren.DealerEval.Application.Common.Exceptions
{
    public class FileUploadException : Exception
    {
        public FileUploadException() : base() { }
        public FileUploadException(string message) : base(message) { }
    }
}
