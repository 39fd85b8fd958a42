/*
 * Reveals dialog lines one character at a time in a UI text box and plays speech and click sounds
 * through Wwise events. StartDialog stores the lines and the speaker, then LoadNextLine steps
 * through them. LateUpdate adds one character whenever its timer passes the current delay, and the
 * delay depends on the last character added. A span written as an opening tag, words and a closing
 * tag is revealed letter by letter, with both tags kept around the revealed words. When the last
 * line is done, the box hides itself and calls DialogFinished on the speaker.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DialogBox : Manager<DialogBox>
{
	private Text textComponent;
	private GameObject nextDialogComponent;
	/// <summary>
	/// Told through DialogFinished() once the index moves past the last line.
	/// </summary>
	DialogFinished currentCharacter;
	public AK.Wwise.Event PlaySpeak;
	public AK.Wwise.Event playClick;
	string[] currentText;

	/// <summary>
	/// Index of the line being shown; -1 before the first line.
	/// </summary>
	int currentScreen;


	/// <summary>
	/// Revealed text, which can hold a span's opening and closing tags around its revealed letters.
	/// </summary>
	string visibleText;

	/// <summary>
	/// Index into the current line; -1 means nothing has been revealed yet.
	/// </summary>
	int currentLetter = -1;

	private float currentTime;

	private float timeBeforeNextCharacter = .1f;

	private int numberOfLettersBeforeSound = 10;
	int numberOfLettersWritten;

	bool currentlyWriting;

	private Animator currentAnimator;

	/// <summary>
	/// State of a tagged span being revealed: its inner words, its closing tag, the letter reached,
	/// and the span's length minus one.
	/// </summary>
	private string theActualWordsToBeWritten = string.Empty;

	bool isSpecialSegment;
	private string endText = string.Empty;
	private int currentPositionInSegment;
	private int totalAmountOfThatNeedsToBeAddedWhenSegmentIsDone;

    protected override void onAwake()
    {
        base.onAwake();
        textComponent = transform.Find("DialogBackground/DialogText").GetComponent<Text>();
        nextDialogComponent = transform.Find("DialogBackground/DialogNext").gameObject;
        nextDialogComponent.SetActive(false);
    }

    public void Start ()
	{
		// Stays hidden until StartDialog turns it on.
		gameObject.SetActive(false);
	}

	public void StartDialog(DialogFinished character, string[] textToDisplay, GameObject gameobject)
	{
		Manager<GameManager>.Instance.currentGameState = GameManager.GameState.Dialog;
		gameObject.SetActive(true);
		currentCharacter = character;
		currentAnimator = gameobject.GetComponentInChildren<Animator>();
		currentText = textToDisplay;
		currentScreen = -1;
		currentlyWriting = true;
		if(currentAnimator != null)
		{
			currentAnimator.SetBool("Talking", currentlyWriting);
		}
		PlaySpeak.Post(gameObject);
		LoadNextLine();
	}

	public void LoadNextLine()
	{
		currentScreen++;
		// Moving past the last line ends the dialog instead of showing a line.
		if (currentScreen == currentText.Length)
		{
			StopDialog();
		}
		else
		{
			ResetEverything();
			currentlyWriting = true;
			if(currentAnimator != null)
			{
				currentAnimator.SetBool("Talking", currentlyWriting);
			}
			PlaySpeak.Post(gameObject);
		}
	}

	void AddNextChar()
	{
		currentLetter++;

		string charToBeAdded = string.Empty;
		// The index has passed the last character, so the line is shown whole and writing stops.
		if(currentLetter == currentText[currentScreen].Length)
		{
			SkipText();
			return;
		}
		if(isSpecialSegment)
		{
			// Strips the closing tag added on the last tick, so the next letter goes inside it.
			ClearVisibleTextOfEnding();
			charToBeAdded = FindNextLetterInSpecialSegment();
		}
		else
		{
			charToBeAdded = TestCharForScriptSymbolStart();

		}
		visibleText += charToBeAdded;      
		visibleText += endText;
		AddWaitBasedOnChar(charToBeAdded);
	}

	string FindNextLetterInSpecialSegment()
	{
		currentPositionInSegment++;
		string charToBeAdded;
		if(currentPositionInSegment == (theActualWordsToBeWritten.Length - 1))
		{
			charToBeAdded = theActualWordsToBeWritten.Substring(currentPositionInSegment, 1);
			charToBeAdded += endText;
			endText = string.Empty;
			// For "<b>hi</b>" with currentLetter 1 and a total of 8, this adds 8-2+1 = 7, giving
			// 8, the last index of the closing tag.
			currentLetter += totalAmountOfThatNeedsToBeAddedWhenSegmentIsDone - theActualWordsToBeWritten.Length +1;
			isSpecialSegment = false;

		}
		else
		{
			charToBeAdded = theActualWordsToBeWritten.Substring(currentPositionInSegment, 1);
		}
		return charToBeAdded;
			
	}

	/// <summary>
	/// On '&lt;', adds the opening tag to visibleText, stores the inner words and the closing tag,
	/// and returns the first letter. For "&lt;b&gt;hi&lt;/b&gt;" at 0 this gives "&lt;b&gt;", "hi",
	/// "&lt;/b&gt;", a total of 8, and "h", so the text shows as "&lt;b&gt;h&lt;/b&gt;".
	/// </summary>
	string TestCharForScriptSymbolStart()
	{
		if(currentText[currentScreen][currentLetter].Equals('<'))
		{
			isSpecialSegment = true;
			int numbersToAddBefore = 0;
			for(int i = 1; i <= currentText[currentScreen].Length - currentLetter; i++)
			{
				if(currentText[currentScreen][currentLetter + i].ToString() == ">")
				{
					visibleText += currentText[currentScreen].Substring(currentLetter, i+1);
					numbersToAddBefore = i+1;
					break;
				}
			}
			int numbersToAddAfter = 0;
			for (int i = 1; i <= currentText[currentScreen].Length - currentLetter; i++)
			{
				if (currentText[currentScreen][currentLetter + i + numbersToAddBefore ].ToString() == "<")
				{
					theActualWordsToBeWritten = currentText[currentScreen].Substring(currentLetter + numbersToAddBefore, i);
					numbersToAddAfter = i;
					break;
				}
			}
			// Starting after the inner words, finds the '>' that ends the closing tag.
			for (int i = 1; i <= currentText[currentScreen].Length - currentLetter; i++)
			{
				if (currentText[currentScreen][currentLetter + numbersToAddBefore + numbersToAddAfter + i].ToString() == ">")
				{
					endText = currentText[currentScreen].Substring(currentLetter + numbersToAddBefore + numbersToAddAfter, i + 1);
					totalAmountOfThatNeedsToBeAddedWhenSegmentIsDone = numbersToAddBefore + numbersToAddAfter + i;
					break;
				}
			}
			currentPositionInSegment = -1;
			return FindNextLetterInSpecialSegment();
		}
		else
		{
			return currentText[currentScreen][currentLetter].ToString();
		}
	}

	

	void AddWaitBasedOnChar(string charToDefineWaitFrom)
	{
		// 0.05 s by default; a comma waits 0.2 s and a period 0.4 s.
		timeBeforeNextCharacter = .05f;
		if (charToDefineWaitFrom == ",")
		{
			timeBeforeNextCharacter = .2f;
		}
		else if (charToDefineWaitFrom == ".")
		{
			timeBeforeNextCharacter = .4f;
		}
	}
	void ClearVisibleTextOfEnding()
	{
		visibleText = visibleText.Remove(visibleText.Length - endText.Length);
	}
	void SkipText()
	{
		// Shows the whole raw line with its tags and drops any partly revealed span.
		visibleText = currentText[currentScreen];
		theActualWordsToBeWritten = string.Empty;
		endText = string.Empty;
		isSpecialSegment = false;
		UpdateTextComponent();
		StopText();
	}
	void UpdateTextComponent()
	{
		textComponent.text = visibleText;
	}

	void StopText()
	{
		currentlyWriting = false;
		if(currentAnimator)
		{
			currentAnimator.SetBool("Talking", currentlyWriting);
		}
		nextDialogComponent.SetActive(true);
	}

	void StopDialog()
	{
		ResetEverything();
		gameObject.SetActive(false);
		currentCharacter.DialogFinished();
	}

	void ResetEverything()
	{
		nextDialogComponent.SetActive(false);
		visibleText = string.Empty;
		currentLetter = -1;
		timeBeforeNextCharacter = .05f;
		UpdateTextComponent();
	}

	void LateUpdate ()
	{
		if(Manager<GameManager>.Instance.currentGameState != GameManager.GameState.Dialog)
		{
			return;
		}
		if (!currentlyWriting)
		{
			return;
		}
		currentTime += Time.deltaTime;
		if (currentTime > timeBeforeNextCharacter)
		{
			AddNextChar();
			currentTime = 0;
			numberOfLettersWritten++;
			UpdateTextComponent();


		}
		// Plays the speech sound again after every 11 letters.
		if (numberOfLettersWritten > numberOfLettersBeforeSound)
		{
			numberOfLettersWritten = 0;
            PlaySpeak.Post(gameObject);
        }
	}

	/// <summary>
	/// Completes the line while it is still being written; otherwise moves on to the next line and
	/// plays a click.
	/// </summary>
	public void RunInteractionCommand()
	{
		if (currentlyWriting)
		{
			SkipText();

		}
		else
		{
			LoadNextLine();
            playClick.Post(gameObject);
        }
	}

}
