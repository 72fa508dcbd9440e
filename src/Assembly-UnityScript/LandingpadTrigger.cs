/// <summary>
/// Tracks whether an object tagged Commander is inside this trigger, setting triggered on enter and
/// clearing it on exit.
/// </summary>
[System.Serializable]
public class LandingpadTrigger : UnityEngine.MonoBehaviour
{
	public bool triggered;
	
	public LandingpadTrigger()
	{
	}
	
	public virtual void OnTriggerEnter(UnityEngine.Collider other)
	{
		if (other.CompareTag("Commander"))
		{
			this.triggered = true;
		}
	}
	
	public virtual void OnTriggerExit(UnityEngine.Collider other)
	{
		if (other.CompareTag("Commander"))
		{
			this.triggered = false;
		}
	}
	
	public virtual void Main()
	{
	}
}
