using System;
using UnityEngine;


[System.Serializable]
public class IndicatorArrow : MonoBehaviour
{

	public Renderer target;
	private Transform targetTran;
	private Transform myTransform;
	public GameObject model;
	public bool pointAtCommander;

	public  virtual void Awake ()
	{
		model.SetActive ( false );
		( ( Component )this ).transform.parent = ( ( Component )Camera.main ).transform;
		( ( Component )this ).transform.localPosition = new Vector3 ( ( float ) ( ( int ) 0 ) , ( float ) ( ( int ) 0 ) , UnityEngine.Random.Range ( -9f , -9.99f ) );
	}

	public  virtual void Start ()
	{
		if ( pointAtCommander )
		{
			GameObject commander = GameObject.FindGameObjectWithTag ( "Commander" );
			if ( ( bool ) ( ( UnityEngine.Object ) commander ) ) 
				this.target = ( ( Renderer )commander.GetComponentInChildren ( typeof ( Renderer ) ) );
		}

		if ( ( bool ) ( ( UnityEngine.Object ) target ) ) SetTarget ( target );
	}

	public  virtual void SetTarget ( GameObject go )
	{
		Renderer rend = ( ( Renderer )go.GetComponent ( typeof ( Renderer ) ) );
		if ( ( bool ) ( ( UnityEngine.Object ) rend ) ) SetTarget ( rend );
	}

	public  virtual void SetTarget ( Renderer tar )
	{
		this.target = tar;

		if ( !( ( bool ) ( ( UnityEngine.Object ) this.target ) ) ) return;

		this.myTransform = ( ( Component )this ).transform;
		this.targetTran = ( ( Component )this.target ).transform;

		float _0 = this.myTransform.position.y + UnityEngine.Random.Range ( -0.02f , 0f );
		Vector3 _1 = this.myTransform.position;
		float _2;
		_1.y = _2 = _0;
		Vector3 _3;
		this.myTransform.position = _3 = _1;
	}

	public  virtual void SetTarget ()
	{
		Debug.Log ( "Error: No target set" );
	}

	public  virtual void Update ()
	{
		if ( !( ( bool ) ( ( UnityEngine.Object ) this.target ) ) ) model.SetActive ( false );
		else if ( !( this.target.isVisible ) && ( ( Component )this.target ).gameObject.activeInHierarchy )
		{
			if ( !( model.activeInHierarchy ) ) model.SetActive ( true );
			Vector3 lookAtPos = this.targetTran.position;
			lookAtPos.y = this.myTransform.position.y;
			this.myTransform.LookAt ( lookAtPos );
		}
		else if ( model.activeInHierarchy ) model.SetActive ( false );
	}

	public  virtual void FocusOnTarget ()
	{
		( ( Component )Camera.main ).SendMessage ( "FocusOnTarget" , this.targetTran );
	}

}
