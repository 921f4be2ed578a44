/*
 * Contract for types that load and save themselves under a string key.
 */
namespace ProtectedSystem
{
	public interface IProtectedPrefs
	{
		void Load(string key);
		void Save(string key);
	}
}
