/*
 * Swings a two-leaf gate open or shut, one fixed step at a time. SwitchGateState halts any running
 * motion and starts OpenGate or CloseGate depending on _opened. Each routine turns the two leaves
 * in opposite directions about opposite edges and the gate's up axis, shifting elapsed time
 * between the two budgets, so an interrupted move reverses only as far as it went.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gate : MonoBehaviour 
{
    public GameObject _gatePart0;
    public GameObject _gatePart1;

    public bool _opened;
    /// <summary>
    /// Time budgets: opening moves fixed-step time from _timeToOpen into _timeToClose and closing
    /// moves it back, so their sum stays near 1.5 s.
    /// </summary>
    private float _timeToClose = 0f;
    private float _moveRate = 100f;
    private float _moveTime = 1.5f;
    private float _timeToOpen = 1.5f;

    public void SwitchGateState ()
    {
        StopAllCoroutines();
        if (!_opened)
        {
            StartCoroutine(OpenGate());
        }
        else
        {
            StartCoroutine(CloseGate());
        }
    }

    IEnumerator OpenGate ()
    {
        _opened = true;
        while (Time.fixedDeltaTime < _timeToOpen)
        {
            // With a 0.02 s fixed step and _moveRate 100, each step turns a leaf 2 degrees about a
            // pivot half its x scale along its right axis; the other leaf pivots on the opposite
            // side.
            _gatePart0.transform.RotateAround(
                _gatePart0.transform.position - _gatePart0.transform.right * _gatePart0.transform.localScale.x * .5f, transform.up, Time.fixedDeltaTime * _moveRate);
            _gatePart1.transform.RotateAround(
                _gatePart1.transform.position + _gatePart1.transform.right * _gatePart1.transform.localScale.x * .5f, transform.up, -Time.fixedDeltaTime * _moveRate);
            _timeToClose += Time.fixedDeltaTime;
            _timeToOpen -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator CloseGate ()
    {
        _opened = false;
        while (Time.fixedDeltaTime < _timeToClose)
        {
            _gatePart0.transform.RotateAround(
                _gatePart0.transform.position - _gatePart0.transform.right * _gatePart0.transform.localScale.x * .5f, transform.up, -Time.fixedDeltaTime * _moveRate);
            _gatePart1.transform.RotateAround(
                _gatePart1.transform.position + _gatePart1.transform.right * _gatePart1.transform.localScale.x * .5f, transform.up, Time.fixedDeltaTime * _moveRate);
            _timeToOpen += Time.fixedDeltaTime;
            _timeToClose -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
	



}
