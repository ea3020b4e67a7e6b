/*
 * Holds race-wide settings such as state, environment, mode, and control and bot flags in one
 * lazily created shared instance. It also picks random themes and map CSV names. The first
 * GetInstance call builds the instance and loads the name pool from CSV, so that read happens
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NMA2GameState {
     
    public static NMA2GameState gameState = null;

	//Race State
	public enum GameState{k_None, k_RaceStart};
	public enum EnvironmentMode{k_CityDay, k_CityNight, k_JungleDay};
    public enum GameMode{ k_SinglePlayer,k_Multiplayer,k_Tutorial};
    public GameState                        currentGameState;
	public EnvironmentMode                  currentEnvMode;
    public GameMode                         currentGameMode;
    public bool                             GenerateBots = true;
    public bool playerControlsEnabled = false;
    public bool raceComplete = false;
    public bool raceJoined = false ;
    public int playerCounterLayerforMultiplayer = 1;

    public ArrayList allNames = new ArrayList();

    //Constructor
    private NMA2GameState()
    {
        NamesPool();
    }

	/// <summary>Initiliase a new Instance of the NMA2GameState.</summary>
	/// <value>The NMA2GameState Instance.</value>
  	public static NMA2GameState GetInstance()
    {
        // The instance lives in a static field of a plain class, so it persists across scene loads
        // for the whole run.
        if (gameState == null) {
            gameState = new NMA2GameState ();
        }
        return gameState;
    }

    //Should be called at the start of the race
    public void SetStartRaceParameters()
    {
        playerControlsEnabled = true;
        currentGameState = GameState.k_RaceStart;
    }

    public void SetRaceEndParameters(bool gameOver)
    {
        raceComplete = gameOver;
		playerControlsEnabled = false;
		currentGameState = GameState.k_None;
        Debug.Log("end race Parameters");
    }

    public void NamesPool()
    {
        List<Dictionary<string, object>> nameRows = PRIDERIX_CSVReader.Read("NamesPool");
        for (int i = 0; i < nameRows.Count; i++)
        {
            // Each CSV row must have a Names column; its value is cast to string and appended in
            // file order, with duplicates kept.
            allNames.Add ( ((string)nameRows[i]["Names"]));
        }
    }

    public int ReturnRandomTheme()
    {
        // Range(1, 1000) yields 1 to 999, so 299 of 999 values, about 30%, give the jungle theme.
        // Otherwise Range(0, 2) returns 0 or 1, which is CityDay or CityNight with equal odds.
        if(UnityEngine.Random.Range(1, 1000) < 300)
        {
            return (int)EnvironmentMode.k_JungleDay;
        }
        return UnityEngine.Random.Range(0, 2);
    }

    public String ReturnCSVName(EnvironmentMode _mode)
    {
        string returnstring = string.Empty;
        if ((_mode == EnvironmentMode.k_CityDay) || (_mode == EnvironmentMode.k_CityNight))
        {
            // Players with fewer than 10 races get the NoDuck maps: Range(1, 3) gives CityNoDuck1
            // or CityNoDuck2. After that, Range(1, 5) draws City1 to City4.
            if(PlayerData.SharedObject().GetNumberOfRacesForEasyMapSelection() < 10)
            {
                returnstring = "CityNoDuck" + UnityEngine.Random.Range(1, 3);
            }
            else
            {
                returnstring = "City" + UnityEngine.Random.Range(1, 5);
            }
        }
        else
        {
            // JungleDay, and any mode that is not a city one, has a single map for each tier.
            if (PlayerData.SharedObject().GetNumberOfRacesForEasyMapSelection() < 10)
            {
                returnstring = "JungleNoDuck1";
            }
            else
            {
                returnstring = "Jungle1";
            }
        }

        Debug.Log("RANDOM = "+ returnstring);
        return returnstring;
    }


}
