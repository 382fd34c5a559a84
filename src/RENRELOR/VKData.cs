/*
 * Holds the profile fields of the user who opened the app and builds a display name from the first
 * and last names, cut to at most 20 characters.
 */
using UnityEngine;

namespace RENRELOR {
    public class VKData {
		private string _formatNameCache;

		public VKData () {
		}

		// Идентификатор пользователя, который открыл приложение.
		public string ViewerId { get; set; }

		// Имя пользователя, который открыл приложение.
		public string FirstName { get; set; }
		
		// Фамилия пользователя, который открыл приложение.
		public string LastName { get; set; }
		
		// Фотография пользователя, который открыл приложение.
		public string Photo { get; set; }
		
		public string FormatName {
			get {
				if (string.IsNullOrEmpty (_formatNameCache)) {
					_formatNameCache = FirstName + " " + LastName;
					if (_formatNameCache.Length > 20) {
						// The name is built once, on the first read with an empty cache, and then
						// reused. For example, "Alexander" + " " + "Konstantinopolsky" has 27
						// characters, so the first 17 are kept and "..." is added, giving 20.
						_formatNameCache = _formatNameCache.Remove (17) + "...";
					}
				}
				return _formatNameCache;
			}
		}


	}
}
