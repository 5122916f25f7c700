using UnityEngine;

/// <summary>
/// Made lazily on first access to instance and kept across scene loads.
/// </summary>
public class Singleton< T > : MonoBehaviour where T : MonoBehaviour 
{ 	
	private static T _Class;

	public static T instance 
	{
		get {
			// A destroyed instance compares equal to null, so the next access builds a new one.
			if (_Class == null) 
			{
				//Create the singleton
				System.Type t = typeof(T);
				GameObject go = new GameObject( t.Name );
				// Keeps the singleton alive across scene loads.
				DontDestroyOnLoad( go );
				_Class = go.AddComponent< T >();
				Singleton< T > singleton = _Class as Singleton< T >;

				//Allow the singleton to do some initial set up
				singleton.OnSingletonCreate();
			}
			return Singleton< T >._Class;
		}
	}
	
	//Use Exists to check if the singleton has already been created
	public static bool Exists()
	{
		return _Class != null;
	}
	
	//This method can be overridden by sub-classes to do some initial set up
	public virtual void OnSingletonCreate()
	{

	}
}
