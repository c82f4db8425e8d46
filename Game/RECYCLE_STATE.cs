using UnityEngine;

/// <summary>
/// The three states an item in the pool can be in.
/// </summary>
public enum RECYCLE_STATE
{
	ABANDONED = 0,	// Pool에 들어가서 사용되지 않는 상태
	PREPARED = 1,	// Pool에 들어가서 Disable 된 상태
	OCCUPIED = 2,	// Pool에서 꺼내진 상태
} 
