/*
 * Packs boolean flags into one uint, and numBits limits which positions the counts, index lists,
 * set operations and string form look at. The string form uses one '1' or '0' character per bit,
 * with character i standing for bit i.
 */
using System.Collections.Generic;
using UnityEngine;

public class BooleanBits
{
	public uint booleanBits = 0;
	/// <summary>
	/// Defaults to the full width of booleanBits. Bits at or above numBits can still be set but are
	/// ignored by the counting and listing methods.
	/// </summary>
	public int numBits = 32;
	
	public BooleanBits()
	{
		booleanBits = 0;
	}

	public BooleanBits(uint booleanBits)
	{
		this.booleanBits = booleanBits;
	}

	public BooleanBits(string booleanBitsString)
	{
		FromString(booleanBitsString);
	}

	public void Set(int index, bool state)
	{
		if(state == true)
		{
			// For index 3, 1 << 3 is 8, so the OR raises the fourth bit. C# masks an int shift
			// count to its low five bits, so index 32 acts as index 0.
			booleanBits |= (uint)(1 << index);
		}
		else
		{
			booleanBits &= ~((uint)(1 << index));
		}
	}

	public bool Get(int index)
	{
		return (booleanBits & (1 << index)) != 0;
	}

	public void SetNumBits(int numBits)
	{
		this.numBits = numBits;
	}

	public List<int> GetTrueIndices()
	{
		List<int> result = new List<int>();

		for(int i = 0; i < numBits; i++)
		{
			if(Get(i) == true)
			{
				result.Add(i);
			}
		}

		return result;
	}

	public List<int> GetFalseIndices()
	{
		List<int> result = new List<int>();

		for(int i = 0; i < numBits; i++)
		{
			if(Get(i) == false)
			{
				result.Add(i);
			}
		}

		return result;
	}

	public int GetNumBits()
	{
		return numBits;
	}

	public int GetNumRaisedBits()
	{
		int count = 0;

		for (int index = 0; index < numBits; index++)
		{
			if (Get(index) == true)
				count++;
		}

		return count;
	}

	public int GetNumUnraisedBits()
	{
		return GetNumBits() - GetNumRaisedBits();
	}

	public float GetRaisedBitsPercentage()
	{
		// Taking the max with 1 turns a zero numBits into a result of 0 instead of a division by
		// zero. For example, 8 raised bits out of 32 gives 0.25.
		return (float)GetNumRaisedBits() / Mathf.Max(numBits, 1);
	}

	public void Clear()
	{
		booleanBits = 0;
	}

	public void Or(BooleanBits other)
	{
		// Only positions below the smaller numBits are combined, and this instance's higher bits
		// stay unchanged.
		int commonNumBits = numBits.Min(other.numBits);

		for(int i = 0; i < commonNumBits; i++)
		{
			Set(i, Get(i) || other.Get(i));
		}
	}

	public void And(BooleanBits other)
	{
		int commonNumBits = numBits.Min(other.numBits);

		for(int i = 0; i < commonNumBits; i++)
		{
			Set(i, Get(i) && other.Get(i));
		}
	}

	public void Xor(BooleanBits other)
	{
		int commonNumBits = numBits.Min(other.numBits);

		for (int i = 0; i < commonNumBits; i++)
		{
			Set(i, Get(i) ^ other.Get(i));
		}
	}

	public void Subtract(BooleanBits other)
	{
		int commonNumBits = numBits.Min(other.numBits);

		for (int i = 0; i < commonNumBits; i++)
		{
			Set(i, Get(i) && !other.Get(i));
		}
	}

	public override string ToString()
	{
		var str = "";

		for (int i = 0; i < numBits; i++)
		{
			// Bit 0 comes first, so booleanBits 1 with numBits 4 prints "1000".
			str += (Get(i) ? "1" : "0");
		}

		return str;
	}

	public void FromString(string str)
	{
		// Clearing and resizing to the string length drops earlier bits, and any character other
		// than '1' reads as false.
		Clear();
		SetNumBits(str.Length);

		for(int i = 0; i < numBits; i++)
		{
			Set(i, str[i] == '1');
		}
	}
}
