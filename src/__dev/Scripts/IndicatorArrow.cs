/*
 * Points an arrow toward a target renderer that is off screen. Awake attaches the arrow to the
 * main camera and hides its model. Start can pick the first renderer under the object tagged
 * "Commander". Each frame the model is shown and turned toward the target only while the target is
 * active but not visible.
 */
using System;
using UnityEngine;


[System.Serializable]
public class IndicatorArrow : MonoBehaviour
{

	public Renderer target;
	private Transform targetTransform;
	private Transform myTransform;
	public GameObject model;
	public bool pointAtCommander;

	public  virtual void Awake ()
	{
		model.SetActive ( false );
		transform.parent = Camera.main.transform;
		// Each arrow gets a random depth between -9 and -9.99 in front of the camera.
		transform.localPosition = new Vector3 ( 0 , 0 , UnityEngine.Random.Range ( -9f , -9.99f ) );
	}

	public  virtual void Start ()
	{
		if ( pointAtCommander )
		{
			GameObject commander = GameObject.FindGameObjectWithTag ( "Commander" );
			if ( commander ) 
				this.target = ( ( Renderer )commander.GetComponentInChildren ( typeof ( Renderer ) ) );
		}

		if ( target ) SetTarget ( target );
	}

	public  virtual void SetTarget ( GameObject go )
	{
		Renderer rend = ( ( Renderer )go.GetComponent ( typeof ( Renderer ) ) );
		if ( rend ) SetTarget ( rend );
	}

	public  virtual void SetTarget ( Renderer targetRenderer )
	{
		this.target = targetRenderer;

		if ( !( this.target ) ) return;

		this.myTransform = transform;
		this.targetTransform = this.target.transform;

		Vector3 position = this.myTransform.position;
		// A small random downward offset, up to 0.02.
		position.y += UnityEngine.Random.Range ( -0.02f , 0f );
		this.myTransform.position = position;
	}

	/// <summary>
	/// This overload only logs and never sets a target.
	/// </summary>
	public  virtual void SetTarget ()
	{
		Debug.Log ( "Error: No target set" );
	}

	public  virtual void Update ()
	{
		if ( !( this.target ) ) model.SetActive ( false );
		else if ( !( this.target.isVisible ) && this.target.gameObject.activeInHierarchy )
		{
			if ( !( model.activeInHierarchy ) ) model.SetActive ( true );
			Vector3 lookAtPos = this.targetTransform.position;
			// Matching the arrow's own height keeps the rotation horizontal.
			lookAtPos.y = this.myTransform.position.y;
			this.myTransform.LookAt ( lookAtPos );
		}
		else if ( model.activeInHierarchy ) model.SetActive ( false );
	}

	public  virtual void FocusOnTarget ()
	{
		// Sends the target transform to the main camera. targetTransform is set only once
		// SetTarget has received a renderer.
		Camera.main.SendMessage ( "FocusOnTarget" , this.targetTransform );
	}

}
