// Stand-in for the MFPS shooter kit's bl_GameData: the game-wide settings asset (level settings, button sound, tutorial sprites), loaded from Resources/GameData.
using System;
using System.Collections.Generic;
using UnityEngine;

public class bl_GameData : ScriptableObject
{
    /// <summary>Resource path of the asset: src/Resources/GameData.json.</summary>
    public const string ResourcePath = "GameData";

    private static bl_GameData _instance;

    /// <summary>The asset, loaded on first use (and again after the engine destroyed it); null when the file is missing.</summary>
    public static bl_GameData Instance
    {
        get
        {
            if (_instance == null) _instance = Resources.Load<bl_GameData>(ResourcePath);
            return _instance;
        }
    }

    public List<LoadLevelType> LevelSettings = new List<LoadLevelType>();
    public AudioClip ButtonSound;
    /// <summary>Resource paths of the sprites shown while a level loads.</summary>
    public List<string> LoadTutorSprites = new List<string>();

    [Serializable]
    public class LoadLevelType
    {
        public SceneIDType Scene;
        public string LevelRealName = "";
        /// <summary>Resource path of the level's background (Sprite or Texture).</summary>
        public string LevelLoadSpritePath = "";
    }
}
