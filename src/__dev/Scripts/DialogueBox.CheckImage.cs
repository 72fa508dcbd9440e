// a dialogue line may start with the speaker's image tag, e.g. "[Brian]Hello"
public partial class DialogueBox
{

	public  virtual string CheckImage ( string t )
	{
		int end = t.IndexOf ( ']' );
		if ( !t.StartsWith ( "[" ) || end < 0 ) return t;
		SetImage ( t.Substring ( 1 , end - 1 ) );
		return t.Substring ( end + 1 );
	}

}
