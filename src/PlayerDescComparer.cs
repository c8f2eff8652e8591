/*
 * Merges a challenger player description into a reference one and returns the result. When the
 * Facebook ids differ, the challenger is returned untouched. When they match, the reference object
 * is updated in place. It takes the better value for each level and resource, the higher story
 * progress, and the challenger's accepted list and wallet when present.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

/// <summary>
/// Compare two playerdesc and return the best version based on progress and score
/// </summary>
public class PlayerDescComparer
{
    /// <summary>
    /// Gets the best player.
    /// </summary>
    /// <returns>The best player.</returns>
    /// <param name="referenceDesc">Reference desc.</param>
    /// <param name="challengerDesc">Challenger desc.</param>
    public static PlayerDesc GetBestPlayer(PlayerDesc referenceDesc, PlayerDesc challengerDesc)
    {
        // A null on either side yields null instead of either description.
        if (referenceDesc == null || challengerDesc == null)
        {
            return null;
        }
        if (!referenceDesc.facebookId.Equals(challengerDesc.facebookId))
        {
            return challengerDesc;
        }
        // The reference keeps its own appId unless it is empty.
        if (string.IsNullOrEmpty(referenceDesc.appId))
        {
            referenceDesc.appId = challengerDesc.appId;
        }
        // desc is the same object as referenceDesc, so every merge below changes the caller's
        // reference.
        PlayerDesc desc = referenceDesc;
        // compare levels
        if (challengerDesc.levels != null)
        {
            challengerDesc.levels.Sort();
            if (desc.levels == null)
            {
                desc.levels = new List<PlayerDesc.LevelRank>();
            }
            for (int i = 0; i < challengerDesc.levels.Count; i++)
            {
                PlayerDesc.LevelRank rankB = challengerDesc.levels[i];
                // Levels are matched by levelName, and challenger levels with no match are
                // appended.
                PlayerDesc.LevelRank rankToUpdate = desc.levels.Find(e => e.levelName == rankB.levelName);
                if (rankToUpdate == null)
                {
                    desc.levels.Add(rankB);
                }
                else
                {
                    // For a matched level, highscore, nbFail, score and stars keep the larger
                    // value, while friendRank keeps the smaller. For example, reference score 800
                    // with 3 stars and challenger score 900 with 2 stars merge to 900 and 3.
                    if (rankB.highscore > rankToUpdate.highscore)
                    {
                        rankToUpdate.highscore = rankB.highscore;
                    }
                    if (rankB.nbFail > rankToUpdate.nbFail)
                    {
                        rankToUpdate.nbFail = rankB.nbFail;
                    }
                    if (rankB.score > rankToUpdate.score)
                    {
                        rankToUpdate.score = rankB.score;
                    }
                    if (rankB.stars > rankToUpdate.stars)
                    {
                        rankToUpdate.stars = rankB.stars;
                    }
                    if (rankB.friendRank < rankToUpdate.friendRank)
                    {
                        rankToUpdate.friendRank = rankB.friendRank;
                    }
                }
            }
        }
        // story
        if (challengerDesc.story > desc.story)
        {
            // Story only moves forward, and currentLevelName is updated only if a level exists for
            // the new story value.
            desc.story = challengerDesc.story;
            LevelDesc levelDesc = Singleton<MapDataController>.Instance.GetLevelDesc(desc.story);
            if (levelDesc != null)
            {
                desc.currentLevelName = levelDesc.id;
            }
        }
        // compare currencies
        if (challengerDesc.resources != null)
        {
            if (desc.resources == null)
            {
                desc.resources = new List<GameResource>();
            }
            for (int i = 0; i < challengerDesc.resources.Count; i++)
            {
                GameResource resB = challengerDesc.resources[i];
                // Resources are matched with Equals, and the larger qty wins; for example, 50
                // against 120 gives 120.
                GameResource resToUpdate = desc.resources.Find(element => element.Equals(resB));
                if (resToUpdate != null)
                {
                    if (resB.qty > resToUpdate.qty)
                    {
                        resToUpdate.qty = resB.qty;
                    }
                }
                else
                {
                    desc.resources.Add(resB);
                }
            }
        }
        if (challengerDesc.listAccepted != null) // get at least the newest once
        {
            // Replaced whole, not merged, whenever the challenger has one.
            desc.listAccepted = challengerDesc.listAccepted;
        }
        if (challengerDesc.wallet != null) // get at least the newest once
        {
            desc.wallet = challengerDesc.wallet;
        }

        return desc;
    }
}
