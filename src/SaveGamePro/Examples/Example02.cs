using SaveGamePro;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro.Examples
{
    /// <summary>
    /// Example 02
    /// </summary>
	public class Example02 : MonoBehaviour
	{
	    public Toggle saveOnScoreChangedToggle;
        public Text scoreText;
        public InputField inputField;

        /// <summary>
        /// The score of the user.
        /// </summary>
		protected int score;

        /// <summary>
        /// The score to add when the user add score.
        /// </summary>
		public int scoreToAdd = 1;

		private void Awake()
		{
		}

		private void OnEnable()
		{
			// Replaces the inspector value of scoreToAdd with the stored one, if any, each time the object
			// is enabled.
			if (SaveGame.Exists ("configurations/scoreToAdd"))
			{
				scoreToAdd = SaveGame.LoadIfExists<int> ("configurations/scoreToAdd");
			}
		    inputField.text = scoreToAdd.ToString();
		}

		private void OnDestroy()
		{
			// Only scoreToAdd is stored on destroy; score is kept only through SaveScore.
			SaveGame.Save<int>(scoreToAdd, "configurations/scoreToAdd");
		}
	    #region score buttons

	    /// <summary>
	    /// Adds the score to add to the current score.
	    /// </summary>
	    public void AddScore()
	    {
	        score += scoreToAdd;
	        scoreText.text = "Score: " + score;
	    }

	    /// <summary>
	    /// Saves the score.
	    /// </summary>
	    public void SaveScore()
	    {
	        SaveGame.Save<int>(score, "score");
	    }

	    /// <summary>
	    /// Loads the score.
	    /// </summary>
	    public void LoadScore()
	    {

	        score = SaveGame.LoadIfExists<int>("score");
	        scoreText.text = "Score: " + score;
	    }

	    #endregion

	    #region Input field

	    /// <summary>
	    /// Raises the input field value changed event.
	    /// </summary>
	    /// <param name="text">Text.</param>
	    public void OnInputFieldValueChanged(string text)
	    {
	        // Empty or unparsable text falls back to 1. Example: "5" gives 5, "abc" gives 1,
	        // "99999999999" overflows int and also gives 1; "-3" is accepted as -3.
	        int value = 1;
	        if(!string.IsNullOrEmpty(text))
	        {
	            try
	            {
	                value = int.Parse(text);
	            }
	            catch(Exception)
	            {
					Debug.LogWarning ("SaveGamePro: Provide a valid number not a text. we using 1 for score to add value.");
	            }
	        }
			else
			{
				Debug.LogWarning("SaveGamePro: Please Fill the form, don't keep it empty. we using 1 for score to add value.");
			}
	        scoreToAdd = value;
	    }

	    #endregion
	}
}
