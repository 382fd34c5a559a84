/*
 * Keeps a list of save parameters keyed by KeyString and exposes static Get and Set calls that
 * route to one lazily created PrefsSaves. Get adds a parameter the first time its key is seen,
 * reloads it from storage and returns its value. Set copies a new value into the stored parameter,
 * or adds it if the key is new, then writes it out.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public abstract class Saves
	{
		private static Saves instance;

		protected List<SaveParameter> parameters;

		protected Saves ()
		{
		}

		private static Saves Instance {
			get {
				if (instance == null) {
					instance = new PrefsSaves();
                }
				return instance;
			}
		}

		public abstract void Save ();

		public abstract void Load ();

		public virtual bool Contains (string key)
		{
			for (int i = 0; i < parameters.Count; i++) {
				if (parameters [i].KeyString == key)
					return true;
			}
			return false;
		}

		public virtual bool TryGetValue (string key, out SaveParameter parameter)
		{
			parameter = null;
			// The list is created by the first AddParameter call, so before that every lookup
			// fails.
			if (parameters == null)
				return false;
			for (int i = 0; i < parameters.Count; i++) {
				if (parameters [i].KeyString == key) {
					parameter = parameters [i];
					return true;
				}
			}
			return false;
		}

		public static object Get (SaveParameter parameter)
		{
			return Instance.GetParameter (parameter);
		}

		public object GetParameter (SaveParameter parameter)
		{
			SaveParameter result = null;
			if (TryGetValue (parameter.KeyString, out result) == false) {
				AddParameter(parameter);
			} else {
				// The stored parameter wins, so the caller's default applies only to a key seen
				// for the first time.
				parameter = result;
			}
			// Reloading on every read returns the stored value even for a key already in the list.
			parameter.LoadFromSystem ();
			return parameter.Value;
		}

		public static int Get (SaveKey key, int defaultValue)
		{
			// The cast to object selects the general overload; without it, this call would resolve
			// back to this same method.
			return (int)Get (key, (object)defaultValue);
		}

		public static float Get (SaveKey key, float defaultValue)
		{
			return (float)Get (key, (object)defaultValue);
		}

		public static string Get (SaveKey key, string defaultValue)
		{
			return (string)Get (key, (object)defaultValue);
		}

		public static object Get (SaveKey key, object defaultValue)
		{
			SaveParameter parameter = null;
			var type = defaultValue.GetType ();
			// Only string, int and float are mapped to parameter types.
			if (type == typeof(string)) {
				parameter = new SaveString (key, (string)defaultValue);
			} else if (type == typeof(int)) {
				parameter = new SaveInt (key, (int)defaultValue);
			} else if (type == typeof(float)) {
				parameter = new SaveFloat (key, (float)defaultValue);
			}
			return Instance.GetParameter (parameter);
		}

		public static void Set (SaveParameter parameter)
		{
			Instance.SetParameter (parameter);
		}

		public static void Set (SaveKey key, object value)
		{
			SaveParameter parameter = null;
			var type = value.GetType ();
			if (type == typeof(string)) {
				parameter = new SaveString (key, (string)value);
			} else if (type == typeof(int)) {
				parameter = new SaveInt (key, (int)value);
			} else if (type == typeof(float)) {
				parameter = new SaveFloat (key, (float)value);
			}
			Instance.SetParameter (parameter);
		}

		public virtual void SetParameter (SaveParameter parameter)
		{
			SaveParameter result = null;
			if (TryGetValue (parameter.KeyString, out result) == false) {
				result = parameter;
				AddParameter(parameter);
			} else {
				// The existing parameter keeps its identity and only takes the new value before it
				// is written.
				result.Value = parameter.Value;
			}
			result.SaveToSystem ();
		}

		public virtual void AddParameter (SaveParameter parameter)
		{
			if (parameters == null) {
				parameters = new List<SaveParameter> ();
			}
			parameters.Add (parameter);
		}
	}
}
