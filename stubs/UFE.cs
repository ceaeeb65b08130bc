// Stand-in of the fighting-engine plug-in: its battle events, character and stage data, and screens.
using System;
using UnityEngine;

/// <summary>
/// The fighting engine's entry point. The host raises the battle's events through the Raise methods, as
/// the engine does during a battle.
/// </summary>
public class UFE : MonoBehaviour
{
    private static CharacterInfo player1;

    public static GlobalInfo config = new GlobalInfo();

    public static event Action<CharacterInfo, CharacterInfo, StageOptions> OnGameBegin = delegate { };
    public static event Action<CharacterInfo, CharacterInfo> OnGameEnds = delegate { };
    public static event Action<HitBox, MoveInfo, CharacterInfo> OnHit = delegate { };
    public static event Action<HitBox, MoveInfo, CharacterInfo> OnBlock = delegate { };
    public static event Action<MoveInfo, CharacterInfo> OnMove = delegate { };
    public static event Action<BasicMoveReference, CharacterInfo> OnBasicMove = delegate { };

    /// <summary>
    /// Whether a game has been hosted, and the address of the game joined.
    /// </summary>
    public static bool GameHosted { get; private set; }

    public static string JoinedAddress { get; private set; }

    /// <summary>
    /// Player 1 of the battle under way.
    /// </summary>
    public static CharacterInfo GetPlayer1()
    {
        return player1;
    }

    public static void HostGame()
    {
        GameHosted = true;
    }

    public static void JoinGame(string address)
    {
        JoinedAddress = address;
    }

    /// <summary>
    /// Begins a battle between the two players on the stage.
    /// </summary>
    public static void RaiseGameBegin(CharacterInfo firstPlayer, CharacterInfo secondPlayer, StageOptions stage)
    {
        player1 = firstPlayer;
        OnGameBegin(firstPlayer, secondPlayer, stage);
    }

    public static void RaiseGameEnds(CharacterInfo winner, CharacterInfo loser)
    {
        OnGameEnds(winner, loser);
    }

    public static void RaiseHit(MoveInfo move, CharacterInfo player)
    {
        OnHit(new HitBox(), move, player);
    }

    public static void RaiseBlock(MoveInfo move, CharacterInfo player)
    {
        OnBlock(new HitBox(), move, player);
    }

    public static void RaiseMove(MoveInfo move, CharacterInfo player)
    {
        OnMove(move, player);
    }

    public static void RaiseBasicMove(BasicMoveReference basicMove, CharacterInfo player)
    {
        OnBasicMove(basicMove, player);
    }
}

/// <summary>
/// The engine's settings: the two player slots.
/// </summary>
public class GlobalInfo : ScriptableObject
{
    public CharacterInfo[] characters = { new CharacterInfo(), new CharacterInfo() };
}

public class CharacterInfo : ScriptableObject
{
    public GameObject characterPrefab;
    public Avatar avatar;
    public Texture2D profilePictureSmall;
    public Texture2D profilePictureBig;
}

public class StageOptions
{
    public string stageName;
    public GameObject prefab;
    public Texture2D screenshot;
    public float leftBoundary;
    public float rightBoundary;
    public float groundFriction;
}

public class MoveInfo : ScriptableObject
{
}

public class HitBox
{
}

public enum BasicMoveReference
{
    Idle,
    Crouching,
    JumpBack,
    JumpForward,
    JumpStraight
}

/// <summary>
/// A screen of the engine's interface.
/// </summary>
public class UFEScreen : MonoBehaviour
{
    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }
}

public class VersusModeAfterBattleScreen : UFEScreen
{
}

public class ConnectionLostScreen : UFEScreen
{
}

namespace UFE3D
{
    public class CharacterSelectionScreen : UFEScreen
    {
    }
}
