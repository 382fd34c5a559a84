/*
 * Holds one console history entry, either a captured log message or an entered cheat, and renders
 * it as a rich-text line stamped with its creation time. The console reads HistoryString and Stack
 * from each entry to build its window, and reads Message to recall earlier cheats.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace RENRELOR.CONSOLE
{
	public abstract class History
	{
		protected string message = string.Empty;
		protected DateTime dateTime = new DateTime();

		protected History() { }

		/// <summary>
		/// Cyan time prefix in square brackets followed by a space, placed before every entry's
		/// message.
		/// </summary>
		protected string DateFormat { get { return ( "[" + dateTime.GetTimeString() + "] " ).FormatString( "color:cyan" ); } }

		public virtual bool IsDebug { get { return false; } }

		public string Message { get { return message; } }

		public virtual string HistoryString { get { return string.Empty; } }

		public virtual List<string> Stack( int startIndex = 5 ) { return new List<string>(); }
	}

	public class HistoryLog : History
	{
		private UnityEngine.Object context;
		private string[] stack;
		protected bool showStack;

		public HistoryLog( string message, UnityEngine.Object context, string[] stack )
		{
			this.message = message;
			this.context = context;
			this.stack = stack;
			this.dateTime = DateTime.Now;
		}

		public override bool IsDebug { get { return true; } }

		public override string HistoryString { get { return DateFormat + message + ( context != null ? " from " + context.name.FormatString( "color:yellow" ) : string.Empty ); } }

		public override List<string> Stack( int startIndex = 5 )
		{
			if( stack == null || !showStack )
			{
				return new List<string>();
			}

			var result = new List<string>();
			for( int i = startIndex; i < stack.Length; i++ )
			{
				result.Add( stack[i] );
			}
			return result;
		}
	}

	public class HistoryCheat : History
	{
		private bool isOk = true;

		public HistoryCheat( string message, bool isOk )
		{
			this.message = message;
			this.isOk = isOk;
			this.dateTime = DateTime.Now;
		}

		public override bool IsDebug { get { return false; } }

		/// <summary>
		/// Adds a red not-found suffix or a green done suffix, depending on whether the cheat was
		/// recognised.
		/// </summary>
		public override string HistoryString { get { return DateFormat + message + ( !isOk ? " - not found!".FormatString( "color:red" ) : " - done".FormatString( "color:green" ) ); } }
	}
}
