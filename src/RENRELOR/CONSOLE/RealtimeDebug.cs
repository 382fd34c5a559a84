/*
 * Routes Unity log output to the console. Create swaps Unity's logger handler for a RealtimeDebug,
 * which sends every log and exception as a Message.Debug event to its subscribers and then passes
 * it on to the handler that was active before. FileDebug is a separate handler that writes each
 * formatted log line, the context's name and the current stack trace to a file.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace RENRELOR.CONSOLE
{
	/// <summary>
	/// Realtime console debuger
	/// </summary>
	public class RealtimeDebug : ILogHandler, ISender
	{
		private List<ISubscriber> subscribers;

		public string name = "Realtime Debug";

		/// <summary>
		/// Read when the instance is constructed, which Create does before the swap, so this holds
		/// the previous handler rather than the new one.
		/// </summary>
		private ILogHandler defaultLogHandler = Debug.logger.logHandler;

		private RealtimeDebug( string path ) { }

		public static void Create( ISubscriber subscriber, string path = "", bool debug = false )
		{
			// When debug is false, no handler is installed and logs keep their normal path.
			if( !debug ) { return; }

			var instance = new RealtimeDebug( path );
			Debug.logger.logHandler = instance;
			instance.AddSubscriber( subscriber );
		}

		#region ISender interface

		public string Description
		{
			get { return "[RealtimeDebug] " + name; }
			set { name = value; }
		}

		public List<ISubscriber> Subscribers
		{
			get
			{
				if( subscribers == null )
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber( ISubscriber subscriber )
		{
			if( Subscribers.Contains( subscriber ) )
			{
				return;
			}
			Subscribers.Add( subscriber );
		}

		public void RemoveSubscriber( ISubscriber subscriber )
		{
			Subscribers.Remove( subscriber );
		}

		public void Event( Message message, params object[] _parameters )
		{
			for( int i = 0; i < Subscribers.Count; i++ )
			{
				Subscribers[i].Reaction( message, _parameters );
			}
		}		

		#endregion

		#region ILogHandler interface

		public void LogException( Exception exception, UnityEngine.Object context )
		{
			// Subscribers receive the entry before the previous handler handles it. The parameters
			// are the log type, the text, the context and the stack lines.
			Event( Message.Debug, LogType.Exception, exception.Message, context, GetStackTrace() );
			defaultLogHandler.LogException( exception, context );
		}

		public void LogFormat( LogType logType, UnityEngine.Object context, string format, params object[] args )
		{
			Event( Message.Debug, logType, string.Format( format, args ), context, GetStackTrace() );
			defaultLogHandler.LogFormat( logType, context, format, args );
		}

		#endregion		

		private string[] GetStackTrace()
		{
			// Captured inside the handler, so the first lines are frames of this class and the
			// logging path rather than of the original caller.
			string stackTrace = Environment.StackTrace;
			string[] lines = stackTrace.Split( '\n' );
			return lines;
		}
	}

	public class FileDebug : ILogHandler
	{
		private System.IO.FileStream stream;
		private System.IO.StreamWriter writer;

		public string name = "File Debug";

		public FileDebug( string path )
		{
			// FileMode.Create replaces any existing file at this path.
			stream = new System.IO.FileStream( path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite );
			writer = new System.IO.StreamWriter( stream );
		}

		public void LogException( Exception exception, UnityEngine.Object context )
		{
			
		}

		public void LogFormat( LogType logType, UnityEngine.Object context, string format, params object[] args )
		{
			writer.WriteLine( string.Format( format, args ) + ( context != null ? " from " + context.name : string.Empty ) + Environment.StackTrace );
			writer.WriteLine();
			// Flushed after every entry so the file holds everything logged so far.
			writer.Flush();
		}
	}
}
