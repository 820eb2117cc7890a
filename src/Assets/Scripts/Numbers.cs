/*
 * Draws integers as digit sprites. Each decimal digit picks the entry of m_spriteNumbers at its
 * value and is placed on consecutive renderers, and unused renderers in the field are cleared.
 */
using UnityEngine;

public class Numbers : MonoBehaviour
{
	public Sprite[] m_spriteNumbers;
	public SpriteRenderer[] m_spriteRenderers;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Show(int value)
	{
		LeftAlign(value, 8, 0);
	}
	
	/// <summary>
	/// Renderers 0-1 hold the current value right-aligned and renderers 2-3 the maximum
	/// left-aligned; for 3 and 9, renderer 1 shows 3, renderer 2 shows 9, and renderers 0 and 3 are
	/// cleared.
	/// </summary>
	public void ShowCurrentSlashMax(int currentValue, int maxValue)
	{
		RightAlign(currentValue, 2, 0);
		LeftAlign(maxValue, 2, 2);
	}
	
	void LeftAlign(int value, int maxDigit, int rendererIndex)
	{
		string val = value.ToString();
		
		// If the value has more digits than maxDigit, or than there are renderers from
		// rendererIndex onward, the method returns with no renderer changed.
		if(rendererIndex >= m_spriteRenderers.Length)
			return;
		
		if(val.Length > m_spriteRenderers.Length - rendererIndex)
			return;
		
		if(val.Length > maxDigit)
			return;
		
		for(int i=0; i<maxDigit; i++)
		{
			if(i < val.Length)
			{
				m_spriteRenderers[rendererIndex + i].sprite = m_spriteNumbers[IntParse(val[i])];
			}
			else
			{
				m_spriteRenderers[rendererIndex + i].sprite = null;
			}
		}
	}
	
	void RightAlign(int value, int maxDigit, int rendererIndex)
	{
		string val = value.ToString();
		
		if(rendererIndex >= m_spriteRenderers.Length)
			return;

		if(val.Length > m_spriteRenderers.Length - rendererIndex)
			return;

		if(val.Length > maxDigit)
			return;
		
		int j = val.Length - 1;
		
		for(int i=maxDigit-1; i>=0; i--)
		{
			if(j >= 0)
			{
				m_spriteRenderers[rendererIndex + i].sprite = m_spriteNumbers[IntParse(val[j])];
			}
			else
			{
				m_spriteRenderers[rendererIndex + i].sprite = null;
			}
			
			j--;
		}
	}
	
	int IntParse(string value)
	{
		int number = 0;
		
		for(int i=0; i<value.Length; i++)
		{
			char c = value[i];
			number = 10 * number + (c - 48);
		}
		
		return number;
	}
	
	int IntParse(char value)
	{
		// Subtracting 48, the code of '0', turns a digit character into its value 0-9.
		return (value - 48);
	}
}
