/*
 * Static holder for scene-wide references, namely the mission root, the battle root, the GameBoard
 * component and the Teltarel object, which any code can set and read. Values stay in the static
 * fields until they are overwritten, so after their objects are destroyed they compare equal to
 * null through Unity's overloaded equality.
 */
using UnityEngine;

public class SceneRootGameObjectContainer
{
    private static GameObject missionRootGameObject;
    private static GameObject battleRootGameObject;
    private static GameBoard gameBoardScript;
    private static GameObject teltarelGameObject;

    public static GameObject MissionRootGameObject {
        get
        {
            return missionRootGameObject;
        }
        set
        {
            missionRootGameObject = value;
        }
    }

    public static GameObject BattleRootGameObject {
        get
        {
            return battleRootGameObject;
        }
        set
        {
            battleRootGameObject = value;
        }
    }

    public static GameBoard GameBoardScript {
        get
        {
            return gameBoardScript;
        }
        set
        {
            gameBoardScript = value;
        }
    }

    public static GameObject TeltarelGameObject 
    {
        get
        {
            return teltarelGameObject;
        }
        set
        {
            teltarelGameObject = value;
        }
    }
}
