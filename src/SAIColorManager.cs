/*
 * Maps player roles to colours: Awake copies the Inspector array into a dictionary, and both
 * getters look roles up there. A duplicate role throws in Awake, and a role with no entry throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SAIColorManager : MonoBehaviour
{
    public RolColor[] rolColors;
    private Dictionary<TORVAVOPlayerManager.PlayerRol, Color> rolColorsDict = new Dictionary<TORVAVOPlayerManager.PlayerRol, Color>();

    

    private void Awake()
    {
        foreach(RolColor rc in rolColors)
        {
            rolColorsDict.Add(rc.rol, rc.color);
        }
    }

    public Color GetCurrentPlayerRolColor()
    {
        // Reads the local player's role at each call, so the colour follows the current role.
        return rolColorsDict[SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol];
    }

    public Color GetCertainRolColor(TORVAVOPlayerManager.PlayerRol rol)
    {
        return rolColorsDict[rol];
    }

    [Serializable]
    public struct RolColor
    {
        public TORVAVOPlayerManager.PlayerRol rol;
        public Color color;
    }
}
