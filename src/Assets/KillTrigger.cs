/// <summary>
/// Trigger that ends whatever enters it, chosen by tag: Monster calls Monster.Die, Player or HQ
/// calls Building.Kill, and People or Commander calls People.Kill. Each branch checks that the
/// component exists first, so other tags, or a tagged object lacking the component, are left alone.
/// </summary>
[System.Serializable]
public class KillTrigger : UnityEngine.MonoBehaviour
{
    public KillTrigger()
    {
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider col)
    {
        var tag = col.gameObject.tag;
        
        if (tag == "Monster")
        {
            Monster monster = (Monster)col.GetComponent(typeof(Monster));
            
            if (monster)
                monster.Die();
        }
        else if ((tag == "Player") || (tag == "HQ"))
        {
            Building building = (Building)col.GetComponent(typeof(Building));
            
            if (building)
                building.Kill();
        }
        else if ((tag == "People") || (tag == "Commander"))
        {
            People people = (People)col.GetComponent(typeof(People));
            
            if (people)
                people.Kill();
        }
    }

    public virtual void Main()
    {
    }
}
