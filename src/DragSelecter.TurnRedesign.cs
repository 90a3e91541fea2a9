/*
 * Turns a signed drag distance past a turn piece into how many long and short straight pieces to
 * build after it, whether the first ghost piece stays shown, and how far to pull the layout back
 * when that ghost is hidden. The sign of passedValue picks one of two mirrored paths: a positive
 * distance is reduced by the turn, a negative one is raised by it, and each is corrected by the
 * ghost's half length from GhostTrackInfo. The three results come back through out parameters and
 * stay zero when shouldRender is false. A ghost with a ClawTrack goes through the same steps as
 * one without. The ghost's active state is changed in place as a side effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour 
{
    /// <summary>
    /// straightSize is the length of one long piece and the unit for splitting the leftover.
    /// turnSize is taken off the drag before anything is counted. hasSingle turns on short pieces
    /// and the stricter 5/6 threshold for showing the ghost. modifierMult and passedValue are value
    /// parameters that are overwritten here, so the caller's modifierMult is never read and the
    /// caller never sees these changes.
    /// </summary>
    private void RedesignForTurn(GameObject firstGhost, float straightSize, float turnSize, bool hasSingle, float passedValue, float modifierMult, bool shouldRender, out float moveBackTurnOut, out int longBuildCount, out int smallBuildCount)
    {
        // Out parameters must be set on every path, so they start at zero; any branch that does
        // not overwrite them reports nothing to build and no pull-back.
        moveBackTurnOut = 0;
        longBuildCount = 0;
        smallBuildCount = 0;

        // Every step below reads GhostTrackInfo from firstGhost, so the ghost must carry that
        // component on either path.
        if (firstGhost.transform.GetComponent<ClawTrack>() == null)
        {
            if (shouldRender)
            {
                if (passedValue > 0)
                {
                    // Example: passedValue 10, turnSize 4 and half length 1 give 10 - 4 + 1 = 7
                    // left over for straight pieces.
                    passedValue -= turnSize;
                    passedValue += firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize;

                    modifierMult = 1;
                }
                else
                {
                    // Mirror case: passedValue -10 with the same sizes gives -10 + 4 - 1 = -7, and
                    // the negative path below works on that magnitude.
                    passedValue += turnSize;
                    passedValue -= firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize;

                    modifierMult = -1;
                }

                int moveBack = 0;
                float _GhostRenderThing = passedValue;

                if (modifierMult > 0)
                {
                    // The turn has used up the whole drag. Only a ghost that allows hiding is
                    // hidden, and it reports its full length round(2 * half) as pull-back;
                    // otherwise nothing changes and moveBack stays 0.
                    if (_GhostRenderThing <= 0)
                    {
                        if (firstGhost.transform.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                        {
                            firstGhost.gameObject.SetActive(false);
                            moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f);

                            longBuildCount = 0;
                            smallBuildCount = 0;
                        }
                    }
                    else
                    {
                        // The ghost is hidden first and only shown again if the leftover clears
                        // the threshold below, so a short drag leaves a hideable ghost hidden.
                        if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                        {
                            firstGhost.gameObject.SetActive(false);
                        }

                        if (hasSingle == true)
                        {
                            // With short pieces the ghost appears only when the leftover exceeds
                            // 5/6 of its full length; with half length 1 the threshold is about
                            // 1.667, so a leftover of 7 shows it and leaves 5 for straight pieces.
                            if (_GhostRenderThing > firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2 * 0.8333333f)
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing -= firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                            }
                            else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                            {
                                // A ghost that may not be hidden is forced visible and the
                                // leftover is cleared, so a stub under the threshold counts no
                                // straight pieces.
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing = 0;
                            }
                        }
                        else
                        {
                            // Without short pieces the threshold is only the half length; a
                            // leftover of 1.5 with half length 1 shows the ghost and leaves -0.5,
                            // which then counts nothing.
                            if (_GhostRenderThing > firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize)
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing -= firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                            }
                            else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing = 0;
                            }
                        }

                        // Only a positive leftover is split into pieces; zero or less leaves both
                        // counts at 0.
                        if (_GhostRenderThing > 0)
                        {
                            float remBlocks = 0;

                            if (hasSingle == true)
                            {
                                // The remainder after whole long pieces, taken as a fraction of
                                // straightSize, decides how many short pieces fill the gap.
                                remBlocks = _GhostRenderThing % straightSize;

                                float remBlocksPer = remBlocks / straightSize;

                                // Bands: up to 1/6 gives no short piece, between 1/6 and 1/2 gives
                                // 1, between 1/2 and 5/6 gives 2, and above 5/6 gives none because
                                // rounding below adds a long piece instead. A fraction exactly 1/2
                                // or equal to the 0.8333333 constant matches no band and keeps the
                                // raw remainder.
                                if (remBlocksPer <= (1f / 3f / 2f))
                                {
                                    remBlocks = 0;
                                }
                                else if (remBlocksPer > (1f / 3f / 2f) && remBlocksPer < 1f / 2f)
                                {
                                    remBlocks = 1;
                                }
                                else if (remBlocksPer > 1f / 2f && remBlocksPer < 0.8333333f)
                                {
                                    remBlocks = 2;
                                }
                                else if (remBlocksPer > 0.8333333f)
                                {
                                    remBlocks = 0;
                                }
                            }

                            // The short count is subtracted before dividing and RoundToInt takes
                            // up the rest. With straightSize 4: leftover 9 leaves 1 (0.25), so 1
                            // short and round(8/4) = 2 long; leftover 11 leaves 3 (0.75), so 2
                            // short and round(9/4) = 2 long; leftover 11.5 leaves 3.5 (0.875), so
                            // 0 short and round(2.875) = 3 long.
                            longBuildCount = Mathf.RoundToInt((_GhostRenderThing - remBlocks) / straightSize);

                            if (hasSingle == true)
                            {
                                // CeilToInt with the cap keeps the short count at 2 or less, even
                                // when remBlocks still holds a raw remainder from an unmatched
                                // fraction.
                                smallBuildCount = Mathf.CeilToInt(remBlocks);

                                if (smallBuildCount > 2)
                                {
                                    smallBuildCount = 2;
                                }
                            }
                        }

                        // Pull-back is reported only when the ghost ended hidden: its full length
                        // minus the short count, so half length 1 with 1 short piece gives round(2
                        // - 1) = 1.
                        if (firstGhost.gameObject.activeSelf == false)
                        {
                            moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f - smallBuildCount);
                        }
                    }

                    
                }
                else
                {
                    // Mirror of the positive test: zero or more means the turn used up the whole
                    // negative drag.
                    if (_GhostRenderThing >= 0)
                    {
                        if (firstGhost.transform.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                        {
                            firstGhost.gameObject.SetActive(false);
                            moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f);

                            longBuildCount = 0;
                            smallBuildCount = 0;
                        }
                    }
                    else
                    {
                        if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                        {
                            firstGhost.gameObject.SetActive(false);
                        }

                        if (hasSingle == true)
                        {
                            // The threshold is negated; adding the full ghost length moves a
                            // leftover such as -7 toward zero, to -5 with half length 1.
                            if (_GhostRenderThing < -(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2 * 0.8333333f))
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing += firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                            }
                            else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing = 0;
                            }
                        }
                        else
                        {
                            if (_GhostRenderThing < -firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize)
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing += firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                            }
                            else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                            {
                                firstGhost.gameObject.SetActive(true);
                                _GhostRenderThing = 0;
                            }
                        }

                        // Only a negative leftover is split here; one pulled to zero or above
                        // counts nothing.
                        if (_GhostRenderThing < 0)
                        {
                            float remBlocks = 0;

                            if (hasSingle == true)
                            {
                                // C# % keeps the sign of the dividend, so -9 % 4 is -1; negating
                                // gives 1, which lets the same bands as the positive path apply.
                                remBlocks = -(_GhostRenderThing % straightSize);

                                float remBlocksPer = remBlocks / straightSize;

                                if (remBlocksPer <= (1f / 3f / 2f))
                                {
                                    remBlocks = 0;
                                }
                                else if (remBlocksPer > (1f / 3f / 2f) && remBlocksPer < 1f / 2f)
                                {
                                    remBlocks = 1;
                                }
                                else if (remBlocksPer > 1f / 2f && remBlocksPer < 0.8333333f)
                                {
                                    remBlocks = 2;
                                }
                                else if (remBlocksPer > 0.8333333f)
                                {
                                    remBlocks = 0;
                                }
                            }

                            // Adding the short count to the negative leftover and negating the
                            // rounded quotient gives a positive count: leftover -9 gives
                            // -round((-9 + 1) / 4) = 2 long.
                            longBuildCount = -Mathf.RoundToInt((_GhostRenderThing + remBlocks) / straightSize);

                            if (hasSingle == true)
                            {
                                // On this path the short count is rounded from remBlocks with no
                                // cap, so an unmatched fraction passes its raw remainder through
                                // rounded.
                                smallBuildCount = Mathf.RoundToInt(remBlocks);
                            }
                        }

                        if (firstGhost.gameObject.activeSelf == false)
                        {
                            // Same pull-back rule as the positive path, using the positive short
                            // count.
                            moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f - smallBuildCount);
                        }
                    }
                }

                // A path that left the ghost visible, or could not hide it, reports 0 here.
                moveBackTurnOut = moveBack;

            }
        }
        else if (shouldRender)
        {
            // A ghost with a ClawTrack runs the same adjustment, thresholds and counting as the
            // branch above.
            if (passedValue > 0)
            {
                passedValue -= turnSize;
                passedValue += firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize;

                modifierMult = 1;
            }
            else
            {
                passedValue += turnSize;
                passedValue -= firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize;

                modifierMult = -1;
            }

            int moveBack = 0;
            float _GhostRenderThing = passedValue;

            if (modifierMult > 0)
            {
                // The turn used up the whole drag; a hideable ghost is hidden and reports its full
                // length as pull-back.
                if (_GhostRenderThing <= 0)
                {
                    if (firstGhost.transform.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                    {
                        firstGhost.gameObject.SetActive(false);
                        moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f);

                        longBuildCount = 0;
                        smallBuildCount = 0;
                    }
                }
                else
                {
                    if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                    {
                        firstGhost.gameObject.SetActive(false);
                    }

                    if (hasSingle == true)
                    {
                        // Shown only past 5/6 of the ghost's full length, the same threshold as
                        // the first branch.
                        if (_GhostRenderThing > firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2 * 0.8333333f)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing -= firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                        }
                        else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing = 0;
                        }
                    }
                    else
                    {
                        if (_GhostRenderThing > firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing -= firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                        }
                        else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing = 0;
                        }
                    }

                    if (_GhostRenderThing > 0)
                    {
                        float remBlocks = 0;

                        if (hasSingle == true)
                        {
                            // Fraction of a long piece left over, matched against the bands 1/6,
                            // 1/2 and 5/6 below.
                            remBlocks = _GhostRenderThing % straightSize;

                            float remBlocksPer = remBlocks / straightSize;

                            if (remBlocksPer <= (1f / 3f / 2f))
                            {
                                remBlocks = 0;
                            }
                            else if (remBlocksPer > (1f / 3f / 2f) && remBlocksPer < 1f / 2f)
                            {
                                remBlocks = 1;
                            }
                            else if (remBlocksPer > 1f / 2f && remBlocksPer < 0.8333333f)
                            {
                                remBlocks = 2;
                            }
                            else if (remBlocksPer > 0.8333333f)
                            {
                                remBlocks = 0;
                            }
                        }

                        // Example with straightSize 4: leftover 9 with 1 short piece gives
                        // round(8/4) = 2 long.
                        longBuildCount = Mathf.RoundToInt((_GhostRenderThing - remBlocks) / straightSize);

                        if (hasSingle == true)
                        {
                            // Capped at 2, as in the first branch.
                            smallBuildCount = Mathf.CeilToInt(remBlocks);

                            if (smallBuildCount > 2)
                            {
                                smallBuildCount = 2;
                            }
                        }
                    }

                    if (firstGhost.gameObject.activeSelf == false)
                    {
                        // Full ghost length minus short pieces, reported only for a hidden ghost.
                        moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f - smallBuildCount);
                    }
                }


            }
            else
            {
                // Negative mirror: zero or more means the turn used up the whole drag.
                if (_GhostRenderThing >= 0)
                {
                    if (firstGhost.transform.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                    {
                        firstGhost.gameObject.SetActive(false);
                        moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f);

                        longBuildCount = 0;
                        smallBuildCount = 0;
                    }
                }
                else
                {
                    if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == true)
                    {
                        firstGhost.gameObject.SetActive(false);
                    }

                    if (hasSingle == true)
                    {
                        // The ghost is shown only below -5/6 of its full length, and its length is
                        // then added back to the leftover.
                        if (_GhostRenderThing < -(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2 * 0.8333333f))
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing += firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                        }
                        else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing = 0;
                        }
                    }
                    else
                    {
                        if (_GhostRenderThing < -firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing += firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2;
                        }
                        else if (firstGhost.GetComponent<GhostTrackInfo>()._allowsSetInactiveDragBehavior == false)
                        {
                            firstGhost.gameObject.SetActive(true);
                            _GhostRenderThing = 0;
                        }
                    }

                    if (_GhostRenderThing < 0)
                    {
                        float remBlocks = 0;

                        if (hasSingle == true)
                        {
                            // Negating the sign-keeping remainder gives a positive fraction for
                            // the bands.
                            remBlocks = -(_GhostRenderThing % straightSize);

                            float remBlocksPer = remBlocks / straightSize;

                            if (remBlocksPer <= (1f / 3f / 2f))
                            {
                                remBlocks = 0;
                            }
                            else if (remBlocksPer > (1f / 3f / 2f) && remBlocksPer < 1f / 2f)
                            {
                                remBlocks = 1;
                            }
                            else if (remBlocksPer > 1f / 2f && remBlocksPer < 0.8333333f)
                            {
                                remBlocks = 2;
                            }
                            else if (remBlocksPer > 0.8333333f)
                            {
                                remBlocks = 0;
                            }
                        }

                        // Negating the rounded quotient turns the negative leftover into a
                        // positive long-piece count.
                        longBuildCount = -Mathf.RoundToInt((_GhostRenderThing + remBlocks) / straightSize);

                        if (hasSingle == true)
                        {
                            // Rounded with no cap, as on the first branch's negative path.
                            smallBuildCount = Mathf.RoundToInt(remBlocks);
                        }
                    }

                    if (firstGhost.gameObject.activeSelf == false)
                    {
                        moveBack = Mathf.RoundToInt(firstGhost.GetComponent<GhostTrackInfo>()._lengthWiseHalfSize * 2f - smallBuildCount);
                    }
                }
            }

            // Stays 0 unless the ghost ended hidden.
            moveBackTurnOut = moveBack;
        }
    }
}
