/*
 * Fills a creep info panel with the name, rank, type, resistance, weakness and effect from a
 * CreepMapDataBlock, and shows that creep's 3D model under the "Pos Model" child of the "Camera
 * 3D" object. Each data block gets its model instantiated once and cached. Switching creeps hides
 * the previous model and reactivates the cached one. Hide deactivates the panel and destroys the
 * model being shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutCreepInfo : MonoBehaviour
{
    public TMPro.TextMeshProUGUI MonsteInfoNameText;
    /// <summary>
    /// The indices are fixed: 0 rank, 1 type, 2 resistance, 3 weakness, 4 effect, so the array
    /// needs at least five entries.
    /// </summary>
    public TMPro.TextMeshProUGUI[] MonsteInfoText;
	public TMPro.TextMeshProUGUI MonsteInfoSkillText;
	private Transform PosModelCreep;
    /// <summary>
    /// Keyed by the data block reference. A value may later be a destroyed object, because Hide
    /// destroys the current model but leaves its entry here.
    /// </summary>
    private Dictionary<CreepMapDataBlock, GameObject> ListCreep = new Dictionary<CreepMapDataBlock, GameObject>();

    GameObject CurrentGameobject = null;
	void Start ()
    {
		
	}
    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
        if(CurrentGameobject!=null)
        {
            Destroy(CurrentGameobject);
        }
    }
	
    public void ShowSkillInfo(string info)
    {
        MonsteInfoSkillText.text = info;
    }
    public void ShowCreepInfo(CreepMapDataBlock CreepMapDataBlockData)
    {
        MonsteInfoNameText.text = CreepMapDataBlockData.NameInGame;
		setColorRank(MonsteInfoText[0], CreepMapDataBlockData.Rank);
		MonsteInfoText[1].text = CreepMapDataBlockData.Type.ToString();
		setColorAttribute(MonsteInfoText[2], CreepMapDataBlockData.Resistance);
		setColorAttribute(MonsteInfoText[3], CreepMapDataBlockData.Weakness);
		MonsteInfoText[4].text = CreepMapDataBlockData.Effect;
        Show3DCreepObject(CreepMapDataBlockData);
    }

    /// <summary>
    /// Infantry and Normal get one colour tag and Elite another. Any other rank leaves the text as
    /// it was, so the previous creep's rank would stay visible.
    /// </summary>
    private void setColorRank(TMPro.TextMeshProUGUI text, CreepMapDataBlock.RankType type)
    {
        if(type==CreepMapDataBlock.RankType.Infantry || type==CreepMapDataBlock.RankType.Normal)
        {
			text.text = "<color=#c0c0c0ff>"+type.ToString()+"</color>";
        }
        else if(type == CreepMapDataBlock.RankType.Elite)
        {
            text.text = "<color=#ffff00ff>" + type.ToString() + "</color>";
        }
    }

    /// <summary>
    /// Magnetic, Radiant and Photon are each wrapped in their own TextMeshPro colour tag. Every
    /// other attribute is shown as its plain enum name.
    /// </summary>
    private void setColorAttribute(TMPro.TextMeshProUGUI text, CreepMapDataBlock.AttributeType type)
    {
        if(type==CreepMapDataBlock.AttributeType.Magnetic)
        {
            text.text = "<color=#00ff00ff>" + type.ToString() + "</color>";
        }
        else if (type == CreepMapDataBlock.AttributeType.Radiant)
        {
            text.text = "<color=#ff0000ff>" + type.ToString() + "</color>";
        }
        else if (type == CreepMapDataBlock.AttributeType.Photon)
        {
            text.text = "<color=#0000ffff>" + type.ToString() + "</color>";
        }
        else
        {
            text.text = type.ToString();
        }
    }
    private void Show3DCreepObject(CreepMapDataBlock CreepMapDataBlockData)
    {
        // The anchor is looked up again on every call, and this throws if "Camera 3D" or its "Pos
        // Model" child does not exist.
        PosModelCreep = GameObject.Find("Camera 3D").transform.FindChild("Pos Model").transform;
        if(CurrentGameobject!=null)
        {
            CurrentGameobject.SetActive(false);
        }
        GameObject tempObject;
        // The null check matters after Hide. Unity's overloaded == reports a destroyed object as
        // null, so a model destroyed by Hide is rebuilt here instead of being reactivated.
        if (ListCreep.TryGetValue(CreepMapDataBlockData, out tempObject) && tempObject != null)
        {
            tempObject.SetActive(true);
            CurrentGameobject = tempObject;
        }
        else
        {
            // A new instance sits at the anchor's origin with zero local rotation. Because
            // SetParent keeps the world transform, the prefab's own scale is copied back as the
            // local scale afterwards.
            GameObject tempCreepObject = Instantiate(CreepMapDataBlockData.CreepMapRendererPrefab);
            tempCreepObject.transform.SetParent(PosModelCreep);
            tempCreepObject.transform.localPosition = Vector3.zero;
            tempCreepObject.transform.localEulerAngles = Vector3.zero;
            tempCreepObject.transform.localScale = CreepMapDataBlockData.CreepMapRendererPrefab.transform.localScale;
            ListCreep[CreepMapDataBlockData] = tempCreepObject;
            CurrentGameobject = tempCreepObject;
        }
    }
}
