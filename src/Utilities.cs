/*
 * Provides stateless helpers for formatting numbers as text, rounding, shuffling and shifting
 * arrays, reading decimal digits and measuring squared distances. The array helpers change the
 * array passed in and return that same instance.
 */
using UnityEngine;

public static class Utilities 
{
	public static string GetTimeAsString(int seconds)
	{
		// 125 s gives 2 and 5, printed as "02:05"; minutes are not wrapped, so 3725 s prints as
		// "62:05".
		int secs = seconds % 60;
		int mins = seconds / 60;
		
		return IntToStringOfLenght(mins, 2) + ":" + IntToStringOfLenght(secs,2);
	}
	
	public static string GetDollarsAsString(int amount)
	{
		int cents = amount % 1;
		int dollars = amount;
		
		return "$" + IntToStringOfLenght(dollars, 2) + "." + IntToStringOfLenght(cents, 2);
	}
	
	public static float RoundToPlace(float number, int decimalPlace)
	{
		float n = Mathf.Pow(10, decimalPlace);
		// Adding 0.5 before flooring rounds halves upward: 3.14159 to 2 places gives
		// floor(314.659)/100 = 3.14.
		return Mathf.Floor(number * n + 0.5f) / n;
	}

	public static T[] Shuffle<T>(T[] array) 
	{
		for(int n=array.Length, i=0; i<n-1; i++) 
		{
			// Random.Range with ints excludes its upper bound, so j runs from i to the last index.
			int j = Random.Range(i, n);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}
	
	public static float AverageArray(float[] array) 
	{
		float average = 0;
		for (int i = 0; i < array.Length; i++)
		{
			average += array[i];
		}
		// An empty array gives 0/0, which is NaN.
		average /=  array.Length;
		return average;
	}
	
	public static float[] InsertIntoArray(float[] array, float value) 
	{
		// Every element shifts right by one and the last is dropped, then value is written at
		// index 0: [1,2,3] with 9 becomes [9,1,2].
		for(int n = array.Length - 1; n >= 0; n--)
		{
			if (n == 0)
			{
				array[n] = value;
			}
			else
			{
				array[n] = array[n - 1];
			}
		}		
		return array;
	}
	
	public static float[] InsertIntoArray(float[] array, float value, int position) 
	{
		// [1,2,3,4] with 9 at position 1 becomes [1,9,2,3]; a position at or past the end leaves
		// the array unchanged.
		for(int n = array.Length - 1; n >= 0; n--)
		{
			if (n == position)
			{
				array[n] = value;
			}
			else if (n > position)
			{
				array[n] = array[n - 1];
			}
		}
		return array;
	}
	

	public static string IntToStringOfLenght(int number, int desiredLenght)
	{
		string paddedString = number.ToString();
		
		// Strings already at least desiredLenght long are not cut, so 123 stays "123".
		for(int i = 0; i < desiredLenght; i++)
		{
			if(paddedString.Length < desiredLenght)
			{
				paddedString = "0" + paddedString;
			}
		}
		
		return paddedString;
	}
	
	public static int GetFirstIntPlace(int number)
	{
		while(number >= 10) number = number/10;
		return number;
	}
	
	public static int GetIntAtPlace(int number, int place)
	{
		for(int i = 1; i < place; i++)
		{
			number = number/10;
		}
		return (number % 10);
	}
	
	/// <summary>
	/// Maps 0 to 0, positive n to -n and negative n to -n+1: 1 gives -1, -1 gives 2, 2 gives -2, -2
	/// gives 3.
	/// </summary>
	public static int IndexRightLeftUp(int number)
	{
		if( number < 0)
			number = -(number) + 1;
		else if( number > 0)
			number = - number;

		return number;
	}

	public static float getDistance2d (Transform transA, Transform transB)
	{
		// Returns the squared distance on the x-z plane and ignores height.
		Vector2 v1 = new Vector2 (transA.position.x - transB.position.x, transA.position.z - transB.position.z);
		return v1.sqrMagnitude;
	}
	
	public static float getDistance2d(Vector3 vectorA, Vector3 vectorB)
	{
		Vector2 v1 = new Vector2(vectorA.x - vectorB.x, vectorA.z - vectorB.z);
		return v1.sqrMagnitude;
	}

	public static float getDistance3d (Transform transA, Transform transB)
	{
		Vector3 v1 = new Vector3 (transA.position.x - transB.position.x, transA.position.y - transB.position.y, transA.position.z - transB.position.z);
		return v1.sqrMagnitude;
	}
	
	public static float getDistance3d(Vector3 vectorA, Vector3 vectorB)
	{
		Vector3 v1 = new Vector3(vectorA.x - vectorB.x, vectorA.y - vectorB.y, vectorA.z - vectorB.z);
		return v1.sqrMagnitude;
	}
	
	public static T GetOrAddComponent<T>(GameObject obj) where T : Component
	{
	    T t = obj.GetComponent<T>();
	    if(t == null)
	    {
	        t = obj.AddComponent<T>();
	    }
	    
		return t;
	}
}
