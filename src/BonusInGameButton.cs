/*
 * Pooled in-game button that shows a bonus icon and its owned quantity and raises onBonusUsed with
 * the bonus and itself when Use is called. SetupWith adds a handler and binds the bonus;
 * Desactivate drops every handler so a reused button starts without old listeners.
 * StartDisappearing shrinks the button over 0.7 s and then returns it to the pool.
 */
using System.Collections;
using UnityEngine;

public class BonusInGameButton : PoolableObject 
{
	public delegate void BonusUsed(Bonus bonusUsed, BonusInGameButton bigb);
	public event BonusUsed onBonusUsed ;

	public Renderer iconRenderer ;
	public SpriteText numberLabel;
	public GameObject check ;

	public	bool	isDisappearing	{	get; private set;}

	private	 Bonus bonus;

	public override void Init( string __gameObjectReferencedName )
	{
		base.Init(__gameObjectReferencedName);
	}
	
	public override void Activate()
	{
		base.Activate();
		
		check.SetActive(false);
		
		isDisappearing = false;

	}
	
	public override void Desactivate()
	{
		onBonusUsed = null ;

		check.SetActive(false);
		
		StopCoroutine("Disappearing_Coroutine");
		base.Desactivate();
	}


	void Use()
	{
		if(onBonusUsed != null)
		{
			onBonusUsed(bonus, this);
		}
	}

	public	void	SetupWith(BonusUsed bonusUsedDelegate, Bonus _bonus)
	{


		onBonusUsed += bonusUsedDelegate ;
		bonus = _bonus ;
		
		// Reading material gives this renderer its own copy, which OnDestroy destroys.
		iconRenderer.material.mainTexture = bonus.iconePix;
		UpdateQuantity();
		


	}

	public void UpdateQuantity()
	{
		numberLabel.Text = bonus.boughtQty.ToString() ;
	}
	
	
	public	void		StartDisappearing()	{StartDisappearing(true);}
	public	void		StartDisappearing(bool withCheck)
	{
		// Ignored when already disappearing or inactive, since a coroutine cannot start on an
		// inactive object.
		if(!isDisappearing && gameObject.activeInHierarchy)
		{
			isDisappearing = true ;
			
			check.SetActive(withCheck);
			
			StartCoroutine("Disappearing_Coroutine");
		}
	}
	
	IEnumerator	Disappearing_Coroutine()
	{
		Vector3 scaleAtStart = _transform.localScale ;
		Vector3 scaleAtEnd = Vector3.one * 0.001f ;
		float	animationDuration = 0.7f ;
		
		float	timeToAnimateUntil = Time.time + animationDuration ;
		
		while(Time.time < timeToAnimateUntil)
		{
			// Progress runs from 0 to 1 over the 0.7 s; e.g. 0.35 s in gives 0.5 before easing.
			_transform.localScale = Vector3.Lerp(scaleAtStart, scaleAtEnd, Easing.Linear.easeInOut(Mathf.Clamp01(1 - (timeToAnimateUntil - Time.time)/animationDuration)));
			yield return null ;
		}
		_transform.localScale = scaleAtEnd ;
		
		GameObjectPoolManager.manager.DestroyGameObject(gameObject) ;


	}

	void OnDestroy()
	{
		DestroyImmediate(iconRenderer.material);
	}

}
