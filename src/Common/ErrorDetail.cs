/*
 * Error kinds, run outcomes, and a struct that groups one failure's kind, outcome, detail text and
 * retry count; being a struct, it is copied on assignment.
 */
using System;

namespace Common
{
	public enum TErrorType
	{
		None = 0,
		SysError,
		SysException,
		WWWError,
		WWWException,
		HttpError,
		HttpException,
		UploadFailed,
		DownloadFailed,
		FileCheckFailed,
	}

	public enum TRunState
	{
		OK = 0,
		Completed,
		NoUploadTarget,
		NoDownloadTarget,
		GetServerInfoFailed,
		CheckDirFailed,
		GetFileSizeFromServerFailed,
		Canceled,
		Error,
		Exception,
	}

	public struct ErrorDetail
	{
		public TErrorType Type;
		public TRunState State;
		public string Detail;
		public int Retries;
	}
}
