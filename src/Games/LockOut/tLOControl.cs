/*
 * Controls the LockOut puzzle mode. It sets the game type and level number, forwards setup,
 * restart and save-buffer creation to the tLOGameManager singleton, and handles the editor
 * palette. Pressing a palette piece clones it onto the grid objects layer, gives the clone the
 * colour currently shown on m_colourButton and moves the drag to the clone. Clicking
 * m_colourButton cycles that colour.
 */
using UnityEngine;

public class tLOControl : tGameControl
{
	public tLOObj m_colourButton;

    void OnNewObjectButtonPressed(tButton button)
    {
        AddNewObject(button);
    }

	// Use this for initialization
	void Start ()
	{
        m_gameType = tGameData.eGameType.LockOut;

        if (tGlobals.Get() != null)
        {
            m_levelNum = tGlobals.Get().m_levelNum;
        }

		// The palette colour starts at the first entry of the colour table.
		m_colourButton.SetColourNumber(0);
	}

    public override void SetUpLevel()
    {
        tLOGameManager.Get().SetupLevel(m_levelData);
        tLOGameManager.Get().Play();
    }

    public override void RestartLevel()
    {
        tLOGameManager.Get().SetupLevel(m_levelData);
        tLOGameManager.Get().Play();

        // no start up screen in this puzzle please, just play...
        tLOGameManager.Get().StartPlay();
    }

    void AddNewObject(tButton button)
    {
        // if we have an empty slot, just copy the button and pass above
        tLOGameManager gm = tLOGameManager.Get();

        tLOObj lobj = button.GetComponent<tLOObj>();

        tLOObj newTile = (tLOObj)Instantiate(lobj);
        newTile.transform.position = lobj.transform.position;
        newTile.transform.parent = gm.m_gridObjs.transform;
		newTile.SetColourNumber(m_colourButton.GetColourNumber());

        // Setup(true) makes the clone draggable and unable to receive drops, as editor pieces are.
        newTile.Setup(true);

        newTile.name = "newObj";

        tButton currBut = lobj.GetComponent<tButton>();
        tButton tile = newTile.GetComponent<tButton>();


        tButtonManager.Get().m_mouseOnObj = tile;

        // Copying the grip offset keeps the clone under the pointer exactly where the original was
        // held.
        tile.m_mouseOffset = currBut.m_mouseOffset;

        currBut.SetDragging(false);
        tile.SetDragging(true);
	}

	void OnColourButtonClicked(tButton button)
	{
		tLOObj lobj = button.GetComponent<tLOObj>();

		int colNum = lobj.GetColourNumber();
		int colCount = tLOGameManager.Get().m_colours.Length;

		// Wraps around the colour table: with 6 colours, 5 goes to 6 and then back to 0.
		colNum++;
		colNum %= colCount;

		lobj.SetColourNumber(colNum);
	}

    public override string CreateSaveBuffer()
    {
        return (tLOGameManager.Get().CreateSaveBuffer());
    }
}
