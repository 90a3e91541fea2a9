/*
 * Debug helper run at Start. It gathers every non-empty text held by a TextElementLoader in this
 * canvas hierarchy. It first logs, as "key~~~value", each CanvasLoader translation whose value is
 * not among those texts, and then logs every gathered text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFindAllUsedValuesCanvas : MonoBehaviour
{
	private void Start()
	{
		List<string> list = new List<string>();
		this.FindAllValues(base.transform, list);
		HashSet<string> hashSet = new HashSet<string>();
		foreach (string text in base.transform.GetComponent<CanvasLoader>()._translationDict.Keys)
		{
			if (!list.Contains(base.transform.GetComponent<CanvasLoader>()._translationDict[text]) && !hashSet.Contains(text))
			{
				hashSet.Add(text);
			}
		}
		foreach (string text2 in hashSet)
		{
			Debug.Log(text2 + "~~~" + base.transform.GetComponent<CanvasLoader>()._translationDict[text2]);
		}
		foreach (string message in list)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// Visits depth-first, children before the node itself, so deeper texts enter the list first.
	/// </summary>
	private void FindAllValues(Transform passedTransform, List<string> passedList)
	{
		foreach (object obj in passedTransform)
		{
			Transform transform = (Transform)obj;
			this.FindAllValues(transform, passedList);
		}
		if (passedTransform.GetComponent<TextElementLoader>() != null && passedTransform.GetComponent<TextElementLoader>()._myTextElement != null && passedTransform.GetComponent<TextElementLoader>()._myTextElement.text != string.Empty)
		{
			passedList.Add(passedTransform.GetComponent<TextElementLoader>()._myTextElement.text);
		}
	}

	private void Update()
	{
	}
}
