using UnityEngine;

/// <summary>
/// Singleton that is never made on access: it exists only after Create or after a scene copy runs
/// Awake. Unlike Singleton, it does not survive scene loads.
/// </summary>
public class ManualSingleton< T > : MonoBehaviour where T : MonoBehaviour 
{ 	
	static T _Class;
    
	public static T Create()
	{
		if (ManualSingleton<T>._Class == null) 
		{
			//Create the singleton
			System.Type t = typeof(T);
			GameObject go = new GameObject( t.Name );
			go.GetComponent<T>();
			T added = go.AddComponent< T >();
			bool awoke = (_Class == added);
			_Class = added;
			ManualSingleton< T > singleton = _Class as ManualSingleton< T >;

			//Allow the singleton to do some initial set up
			if (!awoke)
				singleton.OnSingletonCreate();
		}
		return ManualSingleton< T >._Class;
	}
 
	/// <summary>
	/// Returns null until Create has run or an instance has awoken.
	/// </summary>
	public static T instance 
	{
		get {
			return ManualSingleton< T >._Class;
		}
	}
	
	//Use Exists to check if the singleton has already been created
	public static bool Exists()
	{
		return _Class != null;
	}
	
	public virtual void Awake() 
	{
		if (_Class != null)
		{
			// A second copy destroys its whole GameObject, not just this component.
			Destroy(gameObject);						// Destroy self if singlton exists
		}
		else
		{
			_Class = this as T;
			OnSingletonCreate();
		}
	}
	
	public virtual void OnSingletonCreate()
	{
	}
}
