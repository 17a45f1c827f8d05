/// <summary>
/// Factory base keyed by U; defaults return null, and GetObject&lt;A&gt; yields null when the
/// result isn't an A.
/// </summary>
public abstract class AbstractFactory<T, U>
	where T : class
{
	protected AbstractFactory(){}

	protected virtual void Filling() { }
	public virtual T GetObject(){ return null; }
	public A GetObject<A>(U value) where A : class{ return GetObject(value) as A;	}
	public virtual T GetObject(U value){ return null; }
}
