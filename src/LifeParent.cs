/*
 * Tracks a health value and an alive flag; Death clears the flag and destroys the object.
 */
using UnityEngine;

public class LifeParent : MonoBehaviour, ILife {

	public float life;
	public float lifeMax;
	protected bool isAlive = true;

	#region ILife implementation

	public GameObject GO {
		get { 
			if(this.gameObject == null)
				return null;
			else 
				return this.gameObject;
		}
	}

	public virtual bool CheckDeath ()
	{
		if(this.life <= 0)
			return true;
		else
			return false;
	}

	public virtual string ID {
		get {
			return string.Empty;
		}
	}

	public virtual void Death ()
	{
		this.isAlive = false;
		Destroy (this.gameObject);
	}

	public virtual float Life {
		get {
			return this.life;
		}
		// Writing through Life keeps isAlive in step, while writing the public life field directly
		// leaves the flag unchanged.
		set {
			this.life = value;
			if(life <= 0f)
				isAlive = false;
			else
				isAlive = true;
		}
	}

	public bool IsLive
	{
		get{
			return isAlive;
		}
	}
	#endregion
}
