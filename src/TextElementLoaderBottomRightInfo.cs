/*
 * Variant for the bottom-right info panels, which share one height. SetUpTextPartTwo raises the
 * root CanvasLoader's _maxSizeBottomRight to this panel's text height. SetUpTextPartThree, which
 * depends on every panel's SetUpTextPartTwo having run, resizes by that maximum minus
 * _maxSizeHeightEnglish, places any images and deactivates the panel. None of the overrides call
 * the base methods, so the enable and disable lists are not applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextElementLoaderBottomRightInfo : TextElementLoader
{
    public Text _titleText;
    public float _myTextElementPreferredHeight;

    //For single line window
    public float _singleLinePositionEnglish = 48.3f;
    public float _singleLineHeight = 18.59829f;

    //For max size window
    public float _maxSizeLinePositionEnglish = 12.93158f;
    public float _maxSizeHeightEnglish = 84.23932f;

    public float _leftRightDisplacementValue = 0f;

    List<string> _imagesToPlace = new List<string>();

    public override void SetUpTextPartOne()
    {
        _myLoadIdentity = _myTextElement.text.Trim();
        if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity) == true)
        {
            string translatedText = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
            if ((translatedText.Contains("##")== false) == true)
            {
                _myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
            }
            else
            {
                //we have images to include.
                string[] imageRaw = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity].Split("##".ToCharArray());
                // Splitting on the characters of "##" splits on each '#', so every marker leaves
                // an empty entry and the real parts sit at even indices. "A##B##img1##img2" gives
                // A, B, img1 and img2 at 0, 2, 4 and 6, producing the text A, a blank line, then
                // B, plus the images img1 and img2. Any "##" yields at least three entries, so
                // index 2 always exists.
                _myTextElement.text = imageRaw[0].Trim() + "\n\n" + imageRaw[2];
                for (int i = 4; i < imageRaw.Length; i = i + 2)
                {
                    _imagesToPlace.Add(imageRaw[i]);
                }
            }
        }
    }

    public override void SetUpTextPartTwo()
    {
        this._myTextElementPreferredHeight = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());
        if (this._myTextElementPreferredHeight > transform.root.GetComponent<CanvasLoader>()._maxSizeBottomRight)
        {
            transform.root.GetComponent<CanvasLoader>()._maxSizeBottomRight = this._myTextElementPreferredHeight;
        }
    }

    public override void SetUpTextPartThree()
    {
        // Negative when the tallest panel is shorter than _maxSizeHeightEnglish, which shrinks the
        // panel instead. The text sits at _singleLinePositionEnglish plus moveDistance, lowered by
        // half of how much taller it is than one line.
        var moveDistance = transform.root.GetComponent<CanvasLoader>()._maxSizeBottomRight - _maxSizeHeightEnglish;
        //move up base height
        this._myTextElement.transform.localPosition = new Vector3(this._myTextElement.transform.localPosition.x, _singleLinePositionEnglish + moveDistance - (_myTextElementPreferredHeight - _singleLineHeight) / 2f, 0f);
        //adjust back image
        this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, this._backImage.rect.height + moveDistance);
        // The back image grows by moveDistance and is lifted by half that amount; the title is
        // raised by the full amount.
        this._backImage.transform.localPosition = new Vector3(this._backImage.transform.localPosition.x, this._backImage.transform.localPosition.y + moveDistance / 2f);
        //move title up.
        this._titleText.transform.localPosition = new Vector3(this._titleText.transform.localPosition.x, this._titleText.transform.localPosition.y + moveDistance);
        if (_imagesToPlace.Count > 0)
        {
            // Images start (height/2 - 8) below the text position and _leftRightDisplacementValue
            // to the right.
            Vector3 imagePosition = this._myTextElement.transform.localPosition - (Vector3.up*((_myTextElementPreferredHeight/2f) - 8f)) + (Vector3.right*_leftRightDisplacementValue);
            for (int i = 0; i < _imagesToPlace.Count; i++)
            {
                // The x offset accumulates i*34 on each pass, so images land at 0, 34, 102 and 204
                // from the start.
                GameObject infoPanelImage = transform.root.GetComponent<CanvasLoader>().GetImageFromString(_imagesToPlace[i]);
                //adjust row by one mult for each
                imagePosition = new Vector3(imagePosition.x + (i*34), imagePosition.y, imagePosition.z);
                GameObject iPImage = GameObject.Instantiate(infoPanelImage, this.transform);
                iPImage.transform.localPosition = imagePosition;
            }
        }

        // The panel is left inactive after layout.
        this.gameObject.SetActive(false);
    }
}
