/*
 * Looks up ShellItem entries by name or by id, and lists all the names.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface IShellItemHolder 
	{
		List<string> GetNames();

		ShellItem GetByName (string name);

		ShellItem GetById (int id);

	}
}
