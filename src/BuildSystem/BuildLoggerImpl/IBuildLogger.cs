/*
 * Declares log levels bracketed by kInvalid and kMax sentinels, and a build logger contract with
 * block open and close calls plus one call per level.
 */
namespace BuildSystem.BuildLoggerImpl
{
	public enum TLogType
	{
		kInvalid = -1,
		kInfo = 0,
		kWarning = 1,
		kError = 2,
		kException = 3,
		kMax,
	};

	public interface IBuildLogger
	{
		void OpenBlock( string blockName );
		void CloseBlock( string blockName );
		void LogMessage( string message );
		void LogWarning( string message );
		void LogError( string message );
		void LogException( string message );
	}
}
