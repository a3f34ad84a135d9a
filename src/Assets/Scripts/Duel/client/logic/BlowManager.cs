/*
 * Follows progress on a set of combos. Each blows[i] is a sequence of hit codes, and blowStates[i]
 * counts how many of its leading hits have been matched; a state equal to the combo's length means
 * it is used up and stays that way. serverHit feeds each hit into updateState, which moves combos
 * forward or, after a wrong hit, works out progress again from the hit history. updateSprites then
 * restyles every combo's sprites and sets comboRing to the direction of the next hit of the combo
 * closest to completion. sprites[i] needs at least as many entries as blows[i].
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Math = System.Math;

public class BlowManager
{
    readonly List<List<int>> blows;

    readonly List<List<UISprite>> sprites;

    readonly List<int> blowStates = new List<int>();

    /// <summary>
    /// Hits since the last completed combo or reset; used to work out partial matches again.
    /// </summary>
    readonly List<int> hitHistory = new List<int>();
    int lastHit;
    int comboRing = -1;
    /// <summary>
    /// Used in place of a server hit code of 4.
    /// </summary>
    int clientHit;

    public BlowManager(List<List<int>> blows, List<List<UISprite>> sprites)
    {
        this.blows = blows;
        this.sprites = sprites;
        for (int i = 0; i < blows.Count; i++)
        {
            blowStates.Add(0);
        }
        updateSprites();
    }

    /// <summary>
    /// Combos that are already complete keep their state; the others start again from 0.
    /// </summary>
    public void reset()
    {
        for (int i = 0; i < blowStates.Count; ++i)
        {
            if (blowStates[i] < blows[i].Count)
            {
                blowStates[i] = 0;
            }
        }
        hitHistory.Clear();
        updateSprites();
    }

    public void setClientHit(int clientHit)
    {
        this.clientHit = clientHit;
    }

    /// <summary>
    /// Code 0 resets all progress, and code 4 means the client's last hit is used.
    /// </summary>
    public void serverHit(int serverHit)
    {
        if (serverHit == 0)
        {
            reset();
            return;
        }

        if (serverHit == 4)
        {
            serverHit = clientHit;
        }

        lastHit = serverHit;
        updateState();
    }

    void updateState()
    {
        hitHistory.Add(lastHit);

        int updatedBlowIndex = -1;

        // First pass: moves forward each unfinished combo whose next expected hit is lastHit. It
        // stops at the first combo this completes, so combos later in the list are not moved
        // forward.
        for (int i = 0; i < blowStates.Count; ++i)
        {
            int curBlowState = blowStates[i];

            if (curBlowState == blows[i].Count)
            {
                continue;
            }

            int curBlow = blows[i][curBlowState];

            if (curBlow == lastHit)
            {
                blowStates[i] = curBlowState + 1;

                if (blowStates[i] == blows[i].Count)
                {
                    updatedBlowIndex = i;
                    hitHistory.Clear();
                    break;
                }
            }
        }

        // When a combo has been completed, every other unfinished combo starts again from 0.
        if (updatedBlowIndex > -1)
        {
            for (int i = 0; i < blowStates.Count; ++i)
            {
                int curBlowState = blowStates[i];

                if (curBlowState == blows[i].Count)
                {
                    continue;
                }

                blowStates[i] = 0;
            }
        }
        else
        {
            // No combo was completed, so every unfinished combo's state is set to the longest tail
            // of hitHistory that matches the start of the combo. For example, combo [1,2,3] with
            // history [2,1,2]: k = min(2,3) = 2, compare [1,2] with the last two hits [1,2], a
            // match, so the state is 2. k stops at length - 1 because a full match would have
            // completed the combo in the first pass.
            for (int i = 0; i < blowStates.Count; ++i)
            {
                List<int> blow = blows[i];
                int curBlowLength = blow.Count;

                int curBlowState = blowStates[i];

                if (curBlowState == curBlowLength)
                {
                    continue;
                }

                curBlowState = 0;

                for (int k = Math.Min(curBlowLength - 1, hitHistory.Count); k > 0; --k)
                {
                    int curLength = 0;
                    for (int j = 0; j < k; ++j)
                    {
                        int index = hitHistory.Count - k + j;
                        if (blow[j] == hitHistory[index])
                        {
                            curLength++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (curLength == k)
                    {
                        curBlowState = curLength;
                        break;
                    }
                }

                blowStates[i] = curBlowState;
            }
        }
        updateSprites();
    }

    /// <summary>
    /// Reads the direction from the sprite name: "up" gives 0, "straight" gives 1, and anything
    /// else gives 2.
    /// </summary>
    int getBlowDirectionId(string blowName)
    {
        if (blowName.Contains("up"))
        {
            return 0;
        }
        if (blowName.Contains("straight"))
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Keeps the sprite's direction and switches only between its enabled and disabled image.
    /// </summary>
    string getComboSpriteName(bool enabled, string oldName)
    {
        int blowDirectionId = getBlowDirectionId(oldName);

        if (blowDirectionId == 0)
        {
            if (enabled)
            {
                return "a1_strike-up-enabled";
            }
            return "a1_strike-up-disabled";
        }
        if (blowDirectionId == 1)
        {
            if (enabled)
            {
                return "a1_strike-straight-enabled";
            }
            return "a1_strike-straight-disabled";
        }
        if (enabled)
        {
            return "a1_strike-down-enabled";
        }
        return "a1_strike-down-disabled";
    }

    public int getComboRingId()
    {
        return comboRing;
    }

    /// <summary>
    /// Completed combos are drawn disabled, red, at 0.8 alpha. For an unfinished combo, the hits
    /// already matched are grey, the next expected hit is enabled and white, and the rest are grey.
    /// The closest combo is the unfinished one with the fewest hits left; on a tie, the lower index
    /// wins. For example, lengths 3 and 4 with states 1 and 3 leave 2 and 1 hits, so combo 1 is
    /// chosen.
    /// </summary>
    public void updateSprites()
    {
        int closestBlowId = -1;
        int curMinBlowLength = 100;
        int closestBlowState = 0;

        for (int i = 0; i < blowStates.Count; ++i)
        {
            int curBlowState = blowStates[i];

            List<UISprite> curSpriteList = sprites[i];

            //Length of current blow
            int curLength = blows[i].Count();
            int curDiff = curLength - curBlowState;

            if (curDiff < curMinBlowLength && curBlowState < curLength)
            {
                curMinBlowLength = curDiff;
                closestBlowId = i;
                closestBlowState = curBlowState;
            }

            if (curBlowState == curLength)
            {
                foreach (UISprite sprite in curSpriteList)
                {
                    sprite.spriteName = getComboSpriteName(false, sprite.spriteName);
                    sprite.alpha = 0.8f;
                    sprite.color = Color.red;
                }
                continue;
            }

            //Number of enabled blows
            int curEnabledBlows = 0;

            if (curBlowState == 0)
            {
                UISprite firstSprite = curSpriteList[curEnabledBlows];
                firstSprite.spriteName = getComboSpriteName(true, firstSprite.spriteName);
                firstSprite.color = Color.white;
                firstSprite.alpha = 1f;
                curEnabledBlows++;
            }
            else
            {
                for (; curEnabledBlows < curBlowState; ++curEnabledBlows)
                {
                    UISprite contSprite = curSpriteList[curEnabledBlows];
                    contSprite.spriteName = getComboSpriteName(false, contSprite.spriteName);
                    contSprite.alpha = 0.1f;
                    contSprite.color = Color.grey;
                }
            }

            if (curEnabledBlows > 0 && curBlowState > 0)
            {
                UISprite curSprite = curSpriteList[curEnabledBlows];
                curSprite.spriteName = getComboSpriteName(true, curSprite.spriteName);
                curSprite.color = Color.white;
                curSprite.alpha = 1f;
                curEnabledBlows++;
            }

            for (; curEnabledBlows < curLength; ++curEnabledBlows)
            {
                UISprite disabledSprite = curSpriteList[curEnabledBlows];
                disabledSprite.spriteName = getComboSpriteName(false, disabledSprite.spriteName);
                disabledSprite.alpha = 0.1f;
                disabledSprite.color = Color.grey;
            }
        }

        if (closestBlowId > -1)
        {
            // The sprite at the closest combo's state is its next expected hit. Its name still
            // holds the direction after restyling, so comboRing gets 0, 1 or 2, or -1 when no
            // combo is unfinished.
            UISprite closestSprite = sprites[closestBlowId][closestBlowState];
            int curDirectionId = getBlowDirectionId(closestSprite.spriteName);
            comboRing = curDirectionId;
        }
        else
        {
            comboRing = -1;
        }
    }

    /// <summary>
    /// Marks a combo as complete: from then on it is skipped by matching, kept by reset, and drawn
    /// red.
    /// </summary>
    public void markAsUsed(int blowIndex)
    {
        blowStates[blowIndex] = blows[blowIndex].Count;
    }
}
