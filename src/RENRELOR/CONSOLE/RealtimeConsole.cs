/*
 * Runs an in-game console, toggled by openButton, that shows captured log messages and entered
 * cheats and broadcasts recognised cheats to its subscribers. Awake registers a single instance in
 * StaticContainer, builds a lowercase suggestion list from the Cheat enum and the serialized
 * hints, and installs RealtimeDebug so that logs arrive through Reaction. Each OnGUI pass draws
 * the history window, rebuilds prefix-matching suggestions from the text field and handles keys:
 * Return submits, the arrow keys walk through earlier cheats and Tab cycles through the
 * suggestions. Submitted text is parsed into a Cheat plus one float or string argument, recorded
 * in history and sent as Message.Cheat.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using UnityEngine;

namespace RENRELOR.CONSOLE
{
	public class RealtimeConsole : MonoBehaviour, IConsole
	{
		#region Vars

		[SerializeField]
		private bool debug = true;
		[SerializeField]
		private bool debugColored = true;
		[SerializeField]
		private bool dontDestroyOnLoad = true;
		[SerializeField]
		private float hintHeight = 16.0f;
		[SerializeField]
		private float hintHeightAdditional = 25.0f;
		[SerializeField]
		private string version = "0.1";
		[SerializeField]
		private bool showLogsInConsole = true;
		[SerializeField]
		private string logFile = string.Empty;
		[SerializeField]
		private KeyCode openButton = KeyCode.BackQuote;

		/// <summary>
		/// Number of trailing history lines shown in the window; Update recomputes it from the
		/// screen height every frame.
		/// </summary>
		private int historyCount = 20;
		/// <summary>
		/// While true, Draw empties the suggestion list each frame before rebuilding it. Tab sets
		/// it to false so the chosen suggestion index survives into the next frame.
		/// </summary>
		private bool currentHintsClear = true;
		private string currentCheat = string.Empty;

		private List<string> currentHints = new List<string>();
		private List<string> cheats = new List<string>();

		[SerializeField]
		private Hint[] hints;
		private List<History> history = new List<History>();

		private List<History> historyCheats = new List<History>();

		/// <summary>
		/// Index into historyCheats for arrow-key recall. ResetValues parks it at Count, which is
		/// one past the newest entry.
		/// </summary>
		private int currentHistoryId = 0;
		/// <summary>
		/// A value of -1 means no suggestion is highlighted. Hints advances the index before it is
		/// used.
		/// </summary>
		private int currentHintId = 0;
		private bool console = false;

		#endregion

		/// <summary>
		/// Reports the state toggled by the Debug cheat, not the debug logging flag.
		/// </summary>
		public bool DebugOn { get { return debugColored; } }

		#region IStatic interface

		public bool IsEmpty
		{
			get { return false; }
		}

		public StaticType StaticType
		{
			get { return StaticType.Console; }
		}

		public void SaveInstance()
		{
			StaticContainer.Set( StaticType, this );
		}

		public void DeleteInstance()
		{
			StaticContainer.Set( StaticType, null );
		}

		#endregion

		#region IConsole interface

		public string Description
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Only Message.Debug events become log entries. RealtimeDebug sends these with a log type,
		/// the message text, a context and the stack-trace lines as parameters.
		/// </summary>
		public void Reaction( Message type, params object[] parameters )
		{
			if( type != Message.Debug ) { return; }

			AddHistory( parameters.Get<string>( 0 ), false, true, parameters.Get<UnityEngine.Object>( 0 ), parameters.Get<string[]>( 0 ) );
		}

		#endregion

		#region ISender interface

		private List<ISubscriber> subscribers;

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

		#region Auxiliary methods

		private void Awake()
		{
			InitInstance();
			// Destroy in InitInstance is deferred, so a duplicate still finishes Awake. This guard
			// stops the duplicate from setting up cheats, GUI settings and a second log handler.
			if( StaticType.Console.Instance() != this ) { return; }
			InitCheats();
			InitGUI();
			InitDebug();

			if( debug ) { UnityEngine.Debug.Log( name + " awake!".FormatString( "color:green" ), this ); }
		}

		private void Start()
		{
			// Subscribes the UI instance so that it receives the Message.Cheat broadcasts sent by
			// UseCheat.
			AddSubscriber( StaticType.UI.Instance() );
		}

		private void InitGUI()
		{
			// Changes the shared GUIStyle.none, which WindowHistory uses for its label, so that
			// history lines sit at the bottom left and their colour tags render.
			GUIStyle.none.alignment = TextAnchor.LowerLeft;
			GUIStyle.none.richText = true;
		}

		private void InitCheats()
		{
			// Names come from the Cheat enum and from every Hint's "cheat value" strings. All of
			// them are then lowercased for prefix matching in CheckOnHints.
			cheats = PSYTools.ToList<string>( System.Enum.GetNames( typeof( Cheat ) ) );
			if( hints != null )
			{
				for( int i = 0; i < hints.Length; i++ )
				{
					cheats.AddRange( hints[i].list );
				}
			}

			for( int i = 0; i < cheats.Count; i++ ) { cheats[i] = cheats[i].ToLower(); }
		}

		private void InitDebug()
		{
			// An empty setting falls back to "<productName>.log" inside persistentDataPath.
			if( logFile == string.Empty ) { logFile = UnityEngine.Application.productName + ".log";  }

			string path = UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar + logFile;

			if( debug ) { UnityEngine.Debug.Log( name + " fullPath: " + path.FormatString( "color:green" ), this ); }

			// Create installs the handler only when debug is true. Otherwise no log handler
			// forwards log messages to this console.
			RealtimeDebug.Create( this, path, debug );
		}

		private void InitInstance()
		{
			// If another console is already registered, this one destroys its own GameObject and
			// does not register itself.
			if( !StaticType.Console.Instance().IsEmpty && StaticType.Console.Instance() != this )
			{
				Destroy( gameObject );
				return;
			}

			if( dontDestroyOnLoad )
			{
				DontDestroyOnLoad( this );
			}

			SaveInstance();
		}

		private void OnDestroy()
		{
			if( StaticType.Console.Instance() == this ) { DeleteInstance(); }
		}

		private void Update()
		{
			if( UnityEngine.Input.GetKeyDown( openButton ) )
			{
				Switch();
			}
			// For example, at a height of 1080: (270 - 48) / 14 is 15 in integer division, and
			// adding 1 gives 16 lines.
			historyCount = ( Screen.height / 4 - 48 ) / 14 + 1;
		}

		private void OnGUI()
		{
			Draw();
		}

		private void Switch()
		{
			console = !console;
			ResetValues();
		}

		/// <summary>
		/// Log entries are dropped when showLogsInConsole is off. Only cheat entries go into
		/// historyCheats, so arrow-key recall never returns log text.
		/// </summary>
		private void AddHistory( string message, bool isOk, bool isDebug = false, UnityEngine.Object context = null, string[] stack = null )
		{
			History history = null;
			if( isDebug )
			{
				if( !showLogsInConsole ) { return; }
				history = new HistoryLog( message, context, stack );
			}
			else
			{
				history = new HistoryCheat( message, isOk );
			}

			this.history.Add( history );
			if( !isDebug ) { this.historyCheats.Add( history ); }
		}

		private void ResetValues()
		{
			currentCheat = string.Empty;
			// Setting the index to Count means the first Up press lands on the newest cheat.
			currentHistoryId = historyCheats.Count;
		}

		public void Draw()
		{
			if( !console ) { return; }

			GUI.SetNextControlName( "CheatWindow" );
			// Window ids 100 and 101 tell WindowGUI whether to draw the history content or the
			// hint content.
			GUI.Window( 100, new Rect( 5, 5, Screen.width - 10, Screen.height / 4 + 35 ), WindowGUI, new GUIContent( "Realtime Console " + version ) );

			if( currentHintsClear )
			{
				currentHints.Clear();
				currentHintId = -1;
			}

			CheckOnHints();
			if( currentHints.Count > 0 )
			{
				GUI.Window( 101, new Rect( 15, Screen.height / 4 + 40, Screen.width / 8, hintHeightAdditional + hintHeight * currentHints.Count ), WindowGUI, new GUIContent( "HINTS" ) );
			}
		}

		private void CheckOnHints()
		{
			if( currentCheat == string.Empty ) { return; }

			for( int i = 0; i < cheats.Count; i++ )
			{
				// Shorter names are skipped so Substring cannot run past their end. For example,
				// "go" matches "god" and "goto 5" but not "g".
				if( cheats[i].Length < currentCheat.Length ) { continue; }

				if( cheats[i].Substring( 0, currentCheat.Length ) == currentCheat && !currentHints.Contains( cheats[i] ) )
				{
					currentHints.Add( cheats[i] );
				}
			}
		}

		private void Check()
		{
			if( currentCheat == string.Empty ) { return; }

			CheckForCheats( currentCheat );
			ResetValues();
		}

		private void WindowGUI( int id )
		{
			if( id == 100 ) { WindowHistory(); }
			else if( id == 101 ) { WindowHint(); }
		}

		private List<string> GetHistoryLines()
		{
			var result = new List<string>();
			for( int i = 0; i < history.Count; i++ )
			{
				result.Add( history[i].HistoryString );
				result.AddRange( history[i].Stack() );
			}
			return result;
		}

		private void WindowHistory()
		{
			string data = string.Empty;
			var lines = GetHistoryLines();

			for( int i = lines.Count - Math.Min( lines.Count, historyCount ); i < lines.Count; i++ ) { data += lines[i] + "\n"; }

			GUI.Label( new Rect( 5, 5, Screen.width - 20, Screen.height / 4 ), data.FormatString( "color:white" ), GUIStyle.none );

			GUI.SetNextControlName( "Cheat" );
			currentCheat = GUI.TextField( new Rect( 5, Screen.height / 4, Screen.width - 215, 30 ), currentCheat );

			GUI.SetNextControlName( "Enter" );
			if( GUI.Button( new Rect( Screen.width - 205, Screen.height / 4, 95, 30 ), "Send" ) ) Check();
			if( GUI.Button( new Rect( Screen.width - 110, Screen.height / 4, 95, 30 ), "Close" ) ) Switch();

			// Focus is forced back to the input field on every pass, so typed keys go into it.
			GUI.FocusControl( "Cheat" );

			CheckEvent( UnityEngine.Event.current );
		}

		private void WindowHint()
		{
			string data = string.Empty;
			for( int i = 0; i < currentHints.Count; i++ )
			{
				string current = currentHints[i];
				if( i == currentHintId ) { current = current.FormatString( "color:yellow" ); }
				data += current + "\n";
			}

			GUI.Label( new Rect( 12, 18, Screen.width / 8, 8 + hintHeight * currentHints.Count + 5 ), data );
		}

		private void CheckEvent( UnityEngine.Event ev )
		{
			// Accepts key-down events and events already marked Used, so keys the text field has
			// consumed still trigger shortcuts. The lowercase names are older aliases of the same
			// event types.
			if( ev.type != EventType.KeyDown && ev.type != EventType.keyDown && ev.type != EventType.Used && ev.type != EventType.used ) { return; }

			if( ev.keyCode == KeyCode.None ) { return; }

			// Any key press resets the suggestions on the next frame, except Tab, which sets the
			// flag back to false below.
			currentHintsClear = true;

			if( ev.keyCode == KeyCode.Return ) { Check(); }
			if( ev.keyCode == KeyCode.UpArrow ) { History( -1 ); }
			if( ev.keyCode == KeyCode.DownArrow ) { History( 1 ); }
			if( ev.keyCode == KeyCode.Tab ) { Hints(); currentHintsClear = false; }
			// Marks the open key's event as used so that other GUI controls ignore it.
			if( ev.keyCode == openButton ) { ev.Use(); }
		}

		private void History( int dir )
		{
			if( historyCheats.Count == 0 ) { return; }

			// Wraps in both directions. With 3 cheats, Up from 0 goes to 2, and Down from 2, or
			// from the parked index 3, goes to 0.
			currentHistoryId += dir;
			if( currentHistoryId > historyCheats.Count - 1 ) { currentHistoryId = 0; }
			if( currentHistoryId < 0 ) { currentHistoryId = historyCheats.Count - 1; }

			currentCheat = historyCheats[currentHistoryId].Message;
		}

		private void Hints()
		{
			if( currentHints.Count == 0 ) { return; }

			currentHintId++;
			if( currentHintId > currentHints.Count - 1 ) { currentHintId = 0; }
			if( currentHintId < 0 ) { currentHintId = 0; }

			currentCheat = currentHints[currentHintId];

			GUI.FocusControl( "Cheat" );
			// The TextField keeps its own editor state, so the chosen text is also written into
			// the focused TextEditor and the caret is moved to the end.
			var textEditorField = ( TextEditor )GUIUtility.GetStateObject( typeof( TextEditor ), GUIUtility.keyboardControl );
			if( textEditorField != null )
			{
				textEditorField.text = currentCheat;
				textEditorField.MoveTextEnd();
			}
			currentHintsClear = false;
		}

		private void CheckForCheats( string currentCheat )
		{
			// "speed 2.5" gives a value of 2.5 and an empty strValue; "skin red" gives a value of
			// 0 and a strValue of "red". Any tokens after the second are ignored.
			string[] splitCurrentCheat = currentCheat.Split( ' ' );
			string cheat = splitCurrentCheat[0];

			float value = 0.0f;
			string strValue = string.Empty;
			if( splitCurrentCheat.Length > 1 )
			{
				if( !float.TryParse( splitCurrentCheat[1], out value ) )
				{
					strValue = splitCurrentCheat[1];
				}
			}

			Cheat cheatName = Cheat.None;
			try
			{
				// Matching ignores case. An unknown name throws, is logged as an error and leaves
				// cheatName as Cheat.None.
				cheatName = ( Cheat )Enum.Parse( typeof( Cheat ), cheat.ToLower(), true );
			}
			catch
			{
				UnityEngine.Debug.LogErrorFormat( "Cheat '{0}' is not found!", cheat );
			}

			// Cheat.None, whether typed or left by a failed parse, is recorded as not found and is
			// not broadcast.
			if( cheatName == Cheat.None )
			{
				AddHistory( currentCheat, false );
				return;
			}

			AddHistory( currentCheat, true );
			UseCheat( cheatName, value, strValue );
		}

		private void UseCheat( Cheat cheatName, float value = 0.0f, string str = "" )
		{
			// The Debug cheat flips debugColored before the broadcast; DebugOn reports this flag.
			if( cheatName == Cheat.Debug ) { debugColored = !debugColored; }

			if( debug ) { UnityEngine.Debug.Log( "Use cheat [" + cheatName + "]! Parameters [float:" + value + "; string:" + str + "]", this ); }

			// Subscribers receive the parameters in the order cheat, float, string.
			Event( Message.Cheat, cheatName, value, str );
		}

		#endregion
	}
}
