/*
 * Localises a UI Text by using its trimmed text as a key into the root CanvasLoader's
 * _translationDict. It then resizes and shifts a background image and related objects to fit the
 * new text. The work is split into virtual phases that must run in order: SetUpTextPartOne records
 * the key and the size before the text changes, SetUpTextPartTwo measures the translated text and
 * applies the mode chosen by the flags, and SetUpTextPartThree finishes the hover layout.
 * SetUpText does the default resize in one call. Outside hover mode, a missing key leaves the text
 * and layout untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextElementLoader : MonoBehaviour
{
    /// <summary>
    /// Hover mode: the width comes from _getWidthTextElement and is capped, and the height is
    /// fitted in SetUpTextPartThree.
    /// </summary>
    public bool _hoverGenerate;
    /// <summary>
    /// Measured for width in hover mode and hidden once the layout is done.
    /// </summary>
    public Text _getWidthTextElement;
    public float _heightBefore;
    public float _heightAfter;

    public float _widthBefore;
    public float _widthAfter;

    public float _maxWidth;
    /// <summary>
    /// When set, SetUpTextPartOne keeps the existing _myLoadIdentity instead of reading the text,
    /// and the starting height is fixed at 18.5.
    /// </summary>
    public bool _errorGenerate;
    public bool _setWidthOnlySubType;
    public int _hoverGenerateMaxWidth = 200;
    public float _sideSpace = 40f;
    public float _verticalSpace = 40f;
    public bool _setVerticalSimple;
    public bool _setVerticalError;
    public Text _myTextElement;
    public Transform _staticMoveUpElement;
    public RectTransform _backImage;
    /// <summary>
    /// Scale the vertical shift when the text gets shorter or taller, respectively.
    /// </summary>
    public float _scaleDownMult = 1f;
    public float _scaleUpMult = 1f;
    /// <summary>
    /// Gate only the text's own shift in SetUpTextPartTwo; SetUpText always moves the text.
    /// </summary>
    public bool _moveTextUp = true;
    public bool _moveTextDown = true;

    /// <summary>
    /// Toggled at the end of SetUpTextPartTwo whatever the mode. Enabling runs first, so an object
    /// in both lists ends disabled.
    /// </summary>
    public List<GameObject> _myDisableObjects = new List<GameObject>();
    public List<GameObject> _myEnableObjects = new List<GameObject>();


    /// <summary>
    /// The dictionary key, taken from the original trimmed text, so later phases can still look it
    /// up after the text is replaced.
    /// </summary>
    public string _myLoadIdentity = string.Empty;

    /// <summary>
    /// Single-call variant: compares the preferred height before and after swapping in the
    /// translation and shifts by a third of the difference, scaled by the multipliers. With heights
    /// 60 then 30 and _scaleDownMult 1, rise is 10: the text and back image move up 14, the
    /// optional static element moves up 28, and the back image shrinks by 30. Unlike
    /// SetUpTextPartTwo, it does not resize the back image's first child.
    /// </summary>
    public void SetUpText()
    {
        var currentTextString = _myTextElement.text.Trim();
        var previousPreferredHeight = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());

        if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(currentTextString) == true)
        {
            _myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[currentTextString];

            var newPreferredHeight = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());
            if ((previousPreferredHeight > newPreferredHeight) == true)
            {
                //need to adjust everything up a little.
                float rise = (_scaleDownMult * (previousPreferredHeight - newPreferredHeight)) / 3f;
                this._myTextElement.transform.position = this._myTextElement.transform.position + new Vector3(0f, rise * 1.4f, 0f);
                if (this._staticMoveUpElement != null)
                {
                    this._staticMoveUpElement.transform.position = this._staticMoveUpElement.transform.position + new Vector3(0f, rise * 2.8f, 0f);
                }
                // The back image changes height by 3 times rise, which equals the full scaled
                // height difference.
                this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, this._backImage.rect.height - (rise * 3f));
                this._backImage.transform.position = this._backImage.transform.position + new Vector3(0f, rise * 1.4f, 0f);

            }
            else if ((previousPreferredHeight < newPreferredHeight) == true)
            {
                //need to adjust everything down a little.
                float rise = ((this._scaleUpMult) * (newPreferredHeight - previousPreferredHeight)) / 3f;
                this._myTextElement.transform.position = this._myTextElement.transform.position - new Vector3(0f, rise * 1.4f, 0f);
                if (this._staticMoveUpElement != null)
                {
                    this._staticMoveUpElement.transform.position = this._staticMoveUpElement.transform.position - new Vector3(0f, rise * 2.8f, 0f);
                }
                this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, this._backImage.rect.height + (rise * 3f));
                this._backImage.transform.position = this._backImage.transform.position - new Vector3(0f, rise * 1.4f, 0f);
            }
        }
    }

    /// <summary>
    /// Must run before the text is replaced, since it captures the key and the measured size that
    /// SetUpTextPartTwo compares against.
    /// </summary>
    public virtual void SetUpTextPartOne()
    {
        if (this._errorGenerate == false)
        {
            _myLoadIdentity = _myTextElement.text.Trim();
        }

        if (this._hoverGenerate == true)
        {
            // Both Text elements get the translation: one displays it, and the other is measured
            // for width in SetUpTextPartTwo.
            this._heightBefore = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());
            this._widthBefore = LayoutUtility.GetPreferredWidth(this._getWidthTextElement.transform.GetComponent<RectTransform>());
            if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity) == true)
            {
                _myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
                _getWidthTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
            }
        }
        else
        {
            // Width-only mode needs no starting height, only the text swap.
            if ((this._setWidthOnlySubType) == true)
            {
                if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity) == true)
                {
                    _myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
                }
            }
            else
            {
                this._heightBefore = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());
                if (this._errorGenerate == true) { this._heightBefore = 18.5f; }
                if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity) == true)
                {
                    _myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
                }
            }
        }
    }

    /// <summary>
    /// Outside hover mode, the layout changes only when the key has a translation.
    /// </summary>
    public virtual void SetUpTextPartTwo()
    {
        if (this._hoverGenerate == true)
        {
            // Width is capped at 210, padded by 5, and the back image adds _sideSpace. A preferred
            // width of 300 gives a text width of 215 and an image width of 255 with the default
            // 40. The zero height set here is replaced in SetUpTextPartThree.
            float newWidth = LayoutUtility.GetPreferredWidth(this._getWidthTextElement.transform.GetComponent<RectTransform>());
            if (newWidth > 210f) { newWidth = 210f; }
            newWidth = newWidth + 5;
            this._backImage.sizeDelta = new Vector2(newWidth + _sideSpace, this._backImage.rect.height);
            this._myTextElement.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(newWidth, 0f);
        }
        else
        {
            if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity) == true)
            {
                if ((this._setWidthOnlySubType) == true)
                {
                    this._backImage.sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(this._myTextElement.transform.GetComponent<RectTransform>()) + _sideSpace, this._backImage.rect.height);
                    // The first child, if any, is kept the same size as the back image in every
                    // branch below.
                    if (this._backImage.transform.childCount > 0)
                    {
                        this._backImage.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = this._backImage.sizeDelta;
                    }
                }
                else if ((this._setVerticalSimple) == true)
                {
                    // Height becomes the preferred text height plus _verticalSpace, keeping the
                    // current width.
                    this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>()) + _verticalSpace);
                    if (this._backImage.transform.childCount > 0)
                    {
                        this._backImage.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = this._backImage.sizeDelta;
                    }
                }
                else
                {
                    // Error mode only grows the panel: the text and image shift down by half the
                    // growth. From 20 to 60, the image grows by 40 and both move down 20.
                    if ((this._setVerticalError) == true)
                    {
                        //pos center
                        float newHeight = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());
                        this._heightAfter = newHeight;
                        if ((newHeight > this._heightBefore) == true)
                        {
                            float heightDiff = newHeight - this._heightBefore;
                            float amount = (heightDiff) / 2f;
                            this._myTextElement.transform.position = this._myTextElement.transform.position - new Vector3(0f, amount, 0f);
                            this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, this._backImage.rect.height + heightDiff);
                            this._backImage.transform.position = this._backImage.transform.position - new Vector3(0f, amount, 0f);
                            if (this._backImage.transform.childCount > 0)
                            {
                                this._backImage.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = this._backImage.sizeDelta;
                            }
                        }
                    }
                    else
                    {
                        float newHeight = LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>());
                        this._heightAfter = newHeight;
                        // Same shift rules as SetUpText, but here _moveTextUp and _moveTextDown
                        // can keep the text in place while the image and static element still
                        // move.
                        if ((this._heightBefore > newHeight) == true)
                        {
                            //need to adjust everything up a little.
                            float rise = ((this._scaleDownMult) * (this._heightBefore - newHeight)) / 3f;
                            if (_moveTextUp == true)
                            {
                                this._myTextElement.transform.position = this._myTextElement.transform.position + new Vector3(0f, rise * 1.4f, 0f);
                            }
                            if (this._staticMoveUpElement != null)
                            {
                                this._staticMoveUpElement.transform.position = this._staticMoveUpElement.transform.position + new Vector3(0f, rise * 2.8f, 0f);
                            }
                            this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, this._backImage.rect.height - (rise * 3f));
                            this._backImage.transform.position = this._backImage.transform.position + new Vector3(0f, rise * 1.4f, 0f);
                            if (this._backImage.transform.childCount > 0)
                            {
                                this._backImage.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = this._backImage.sizeDelta;
                            }
                        }
                        else if ((this._heightBefore < newHeight) == true)
                        {
                            //need to adjust everything down a little.
                            float rise = ((this._scaleUpMult) * (newHeight - this._heightBefore)) / 3f;
                            if (_moveTextDown == true)
                            {
                                this._myTextElement.transform.position = this._myTextElement.transform.position - new Vector3(0f, rise * 1.4f, 0f);
                            }
                            if (this._staticMoveUpElement != null)
                            {
                                this._staticMoveUpElement.transform.position = this._staticMoveUpElement.transform.position - new Vector3(0f, rise * 2.8f, 0f);
                            }
                            this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, this._backImage.rect.height + (rise * 3f));
                            this._backImage.transform.position = this._backImage.transform.position - new Vector3(0f, rise * 1.4f, 0f);
                            if (this._backImage.transform.childCount > 0)
                            {
                                this._backImage.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = this._backImage.sizeDelta;
                            }
                        }
                    }
                }
            }
        }
        foreach (GameObject go in this._myEnableObjects)
        {
            go.gameObject.SetActive(true);
        }
        foreach (GameObject go in this._myDisableObjects)
        {
            go.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hover only: sets the text height to its preferred height after the width set in
    /// SetUpTextPartTwo, makes the back image that height plus _verticalSpace, and hides the
    /// measuring element.
    /// </summary>
    public virtual void SetUpTextPartThree()
    {
        if (this._hoverGenerate == true)
        {
            this._myTextElement.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(_myTextElement.transform.GetComponent<RectTransform>().sizeDelta.x, LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>()));
            this._backImage.sizeDelta = new Vector2(this._backImage.rect.width, LayoutUtility.GetPreferredHeight(this._myTextElement.transform.GetComponent<RectTransform>()) + _verticalSpace);
            this._getWidthTextElement.gameObject.SetActive(false);
        }
    }
}
