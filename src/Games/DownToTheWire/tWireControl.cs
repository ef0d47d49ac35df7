/*
 * Controls the DownToTheWire mode. On start it records the game type and, when tGlobals exists,
 * the level number. It hands level setup, restart and save-buffer creation to the tWireGridManager
 * singleton. Pressing a palette button clones that button into the grid's object layer and moves
 * the drag from the button to the clone.
 */
using UnityEngine;

public class tWireControl : tGameControl
{
    void OnNewObjectButtonPressed(tButton button)
    {
        AddNewObject(button);
    }

    public tWireObj[] m_editorButtons;

    // Use this for initialization
    void Start()
    {
        m_gameType = tGameData.eGameType.DownToTheWire;

        if (tGlobals.Get() != null)
        {
            m_levelNum = tGlobals.Get().m_levelNum;
        }
    }

    public override void SetUpLevel()
    {
        // While editing, each palette button refreshes its colour before the grid is rebuilt.
        if (m_bEditing)
        {
            for (int i = 0; i < m_editorButtons.Length; i++)
            {
                m_editorButtons[i].SetColour();
            }

        }

        tWireGridManager.Get().SetupLevel(m_levelData);
        tWireGridManager.Get().Play();
    }

    public override void RestartLevel()
    {
        tWireGridManager.Get().SetupLevel(m_levelData);
        tWireGridManager.Get().Play();
    }

    void AddNewObject(tButton button)
    {
        tButton newObj = (tButton)Instantiate(button);
        newObj.transform.parent = tWireGridManager.Get().m_objsLayer.transform;
        newObj.name = "newObj";
        // Passing the pointer and the drag to the clone leaves the palette button in place for
        // reuse.
        tButtonManager.Get().m_mouseOnObj = newObj;
        button.SetDragging(false);
        newObj.SetDragging(true);
    }

    public override string CreateSaveBuffer()
    {
        return (tWireGridManager.Get().CreateSaveBuffer());
    }
}
