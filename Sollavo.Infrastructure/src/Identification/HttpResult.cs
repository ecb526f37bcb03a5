/*
 * Carries the outcome of one HTTP request: either a caught exception, which leaves IsSuccess
 * false, Status zero and Content null, or a status, body and success flag.
 */
using System;
using System.Net;

namespace Sollavo.Infrastructure.Identification
{
	public class HttpResult
	{
		public HttpResult(Exception exception)
		{
			Exception = exception;
		}

		public HttpResult(HttpStatusCode status, string content, bool isSuccess)
		{
			Status = status;
			Content = content;
			IsSuccess = isSuccess;
		}

		public Exception Exception { get; }
		public bool IsSuccess { get; }
		public HttpStatusCode Status { get; }
		public string Content { get; }
	}
}
