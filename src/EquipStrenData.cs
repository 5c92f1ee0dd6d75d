/*
 * Holds the numbers for one equipment strengthening level and keeps several of them masked in
 * memory. Each instance draws two random keys when it is built. Setters store a value combined
 * with a key, and getters undo that: ints are XORed with RandomIntValue, and HpRec and Defense are
 * offset by RandomFloatValue.
 */
using UnityEngine;

public class EquipStrenData
{
	public int iEquip;
	public int iStrengthenLevel;
	
	/// <summary>
	/// These public fields hold the masked value, not the amount, so read them through NeedMoney
	/// and SellMoney.
	/// </summary>
	public	int iNeedMoney;
	public	int iSellMoney;
	
	public  float fStrengthenPro;
	
	public string strDes;
	
	private int iHp;
	private float fHpRec;
	private int iAttack;
	public float fCritRatio;
	public float fMinCritHurtRange;
	public float fMaxCritHurtRange;
	public float fMinHurtRange;
	public float fMaxHurtRange;
	private float fDefense;
	public float fAttackInterval;
	public float fMoveSpeed;
	
	public int iEffect;
	public float fEffectPro;
	
	protected int RandomIntValue;
	protected int RandomFloatValue;
	
	/// <summary>
	/// The keys are drawn before the properties are assigned, so the zeros below are stored already
	/// masked with the instance's keys.
	/// </summary>
	public EquipStrenData()
	{
		RandomIntValue=Random.Range(1,int.MaxValue);
		RandomFloatValue=Random.Range (1,10000);
		Attack=0;
		Hp=0;
		HpRec=0.0f;
		Defense=0.0f;
		NeedMoney=0;
		SellMoney=0;
	}
	
	
	
	public float HpRec{
		
		set{fHpRec=value+RandomFloatValue;}
		get{return fHpRec-RandomFloatValue;}
	}
	
	public float Defense{
		
		set{fDefense=value+RandomFloatValue;}
		get{return fDefense-RandomFloatValue;}
	}
	
	public  int NeedMoney{
		
		// Example: the value 5 with key 3 is stored as 6, and 6 ^ 3 gives 5 back.
		set{iNeedMoney=value^RandomIntValue;}
		
		get{return iNeedMoney^RandomIntValue;}
	}
	
	
	public  int SellMoney{
		
		set{iSellMoney=value^RandomIntValue;}
		
		get{return iSellMoney^RandomIntValue;}
	}
	
	public int Hp
	{
		set{iHp=value^RandomIntValue;}
		get{return iHp^RandomIntValue;}
	}
	
	public int Attack
	{
		set{iAttack=value^RandomIntValue;}
		get{return iAttack^RandomIntValue;}
	}
}
