/*
 * Exercises persistence directly on LevelsStats and Bank components created on new GameObjects,
 * without running a scene. Each test writes through one component and reads through a second new
 * one, so values can only have travelled through PlayerPrefs. Prefs holding data that is not
 * progress are also fed in to check how loading reacts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// Saved progress and coins, through LevelsStats and Bank on GameObjects.
/// </summary>
public class ProgressTests : Play
{
    [SetUp]
    public void EmptyScene()
    {
        Host.Reset();
    }

    [Test]
    public void LevelsStatsSavesAndLoadsBack()
    {
        LevelsStats stats = new GameObject("Stats", typeof(LevelsStats)).GetComponent<LevelsStats>();
        stats.Load();
        Assert.AreEqual(3, stats.Worlds.Count);
        Assert.AreEqual(1, stats.Worlds[0].OpenedCount);
        // The arguments are points, time in seconds and stars. 65.5 s is shown as 01:05, with the
        // fraction dropped.
        stats.Worlds[0].Level[0].Update(120, 65.5f, 2);
        stats.Worlds[0].Level[1].Unlock();
        stats.Worlds[0].LastPlayed = 1;
        stats.Save();

        LevelsStats again = new GameObject("Again", typeof(LevelsStats)).GetComponent<LevelsStats>();
        again.Load();
        Assert.AreEqual(2, again.Worlds[0].TotalStars);
        Assert.AreEqual(120, again.Worlds[0].TotalPoints);
        Assert.AreEqual("01:05", again.Worlds[0].Level[0].TimeString);
        // Unlocking is separate from opening: level 2 is unlocked but not yet open.
        Assert.IsTrue(again.Worlds[0].Level[1].isUnlocked);
        Assert.IsFalse(again.Worlds[0].Level[1].isOpen);
        Assert.AreEqual(1, again.Worlds[0].LastPlayed);
        Assert.AreEqual(1, again.Worlds[0].LevelsWon);
    }

    [Test]
    public void LevelsStatsRefusesAForeignType()
    {
        var stream = new MemoryStream();
        // A correctly serialised object of the wrong type under the LevelsStats key makes Load
        // throw SerializationException instead of accepting it.
        new BinaryFormatter().Serialize(stream, new List<string> { "not progress" });
        PlayerPrefs.SetString("LevelsStats", Convert.ToBase64String(stream.ToArray()));
        LevelsStats stats = new GameObject("Stats", typeof(LevelsStats)).GetComponent<LevelsStats>();
        Assert.Throws<SerializationException>(() => stats.Load());
    }

    [Test]
    public void BankKeepsItsCoinsAndRefusesTooMuch()
    {
        var flow = new List<string>();
        // Every change raises BankCashFlow with the sender, the new cash and the effect flag. Put
        // reports the component, whose ToString is "Bank (Bank)", while Take reports its reason
        // string.
        Bank.BankOperation listen = (sender, cash, vfx) => flow.Add(sender + ":" + cash + ":" + vfx);
        Bank.BankCashFlow += listen;
        try
        {
            Bank bank = new GameObject("Bank", typeof(Bank)).GetComponent<Bank>();
            Assert.AreEqual(0, bank.Cash);
            bank.Put(3, true);
            // Take(4) from 3 fails and raises no event. Take(2) leaves 1, which a new Bank loads
            // back.
            Assert.IsFalse(bank.Take(4, "Hint"));
            Assert.IsTrue(bank.Take(2, "Hint"));

            Bank again = new GameObject("Again", typeof(Bank)).GetComponent<Bank>();
            Assert.AreEqual(1, again.Cash);
            CollectionAssert.AreEqual(new[] { "Bank (Bank):3:True", "Hint:1:True" }, flow);

            // Two bytes are not a valid vault, so Load returns false and the cash already in
            // memory is kept.
            PlayerPrefs.SetString("BankVault", Convert.ToBase64String(new byte[] { 1, 2 }));
            Assert.IsFalse(again.Load());
            Assert.AreEqual(1, again.Cash);
        }
        finally
        {
            Bank.BankCashFlow -= listen;
        }
    }
}
