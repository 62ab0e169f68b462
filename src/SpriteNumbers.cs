/*
 * Shows an integer with one sprite per digit, each named prefix plus the digit, with element 0
 * holding the most significant digit.
 */
using UnityEngine;

public class SpriteNumbers : MonoBehaviour {
	public UISprite[] numberSprites;
	public string prefix;
	public bool hideZero;

	public int number
	{
		get{ return _number; }
		// A changed value always redraws, and 0 redraws too, so setting 0 refreshes the sprites
		// even though _number already starts at 0.
		set { if(value!= _number || value == 0){ setNumber(value); _number = value;}}
	}

	private int _number;

	public bool startsShow;

	public int startsShowNumber;

	public bool invert;

	void Start () {
		if (startsShow)
			number = startsShowNumber;
	}

	void setNumber(int number)
	{
		int[] digits = new int[numberSprites.Length];
		bool firstOccured = false;
		int beginPosition = 1;
		for (int x = 0; x < numberSprites.Length; x++) {
			// Example with 3 sprites and the number 47: x=0 gives 47/100%10=0, x=1 gives 4 and x=2
			// gives 7. Digits beyond the sprite count are dropped.
			digits[x] = number / (int) Mathf.Pow(10,numberSprites.Length - 1 - x) %10;
			if(digits[x] != 0 && !firstOccured)
			{
				// Counts the digits from the first non-zero one, so 47 over 3 sprites gives 2. For
				// 0 it stays at 1.
				beginPosition = numberSprites.Length - x;
				firstOccured = true;
			}
			if(!invert)
			{
				if(hideZero)
				{
					if(x == 0)
					{
						numberSprites[x].enabled = !(digits[0] == 0);
					}
					else
					{
						// hideZero never touches the last sprite's enabled state. Any other sprite
						// shows once an earlier one shows or its own digit is non-zero.
						if(x != numberSprites.Length - 1)
							numberSprites[x].enabled = numberSprites[x-1].enabled || digits[x]!= 0; 
					}
				}

				numberSprites[x].spriteName = prefix+ digits[x].ToString();
				numberSprites[x].MakePixelPerfect();
			}
		 }

		if (invert)
		{
			//set valid numbers
			for (int x = digits.Length-beginPosition; x < digits.Length; x++) {
				numberSprites[x - digits.Length + beginPosition].enabled = true;
				numberSprites[x - digits.Length + beginPosition].spriteName = prefix+ digits[x].ToString();
				numberSprites[x - digits.Length + beginPosition].MakePixelPerfect();
			}

			//hide invalid numbers;
			for (int x = beginPosition; x < digits.Length; x++) {
				numberSprites[x].enabled = false;
			}
		}

		}
	}
