/// <summary>
/// Data for one map carousel cell: an empty end cell, a map, or the coming-soon cell.
/// </summary>
public class MapCellData
{
    public MapDataBlock mapdata;
    public string Name = "";
    public bool IsOpen;
    public bool IsNew;
    public int Star;

    public static MapCellData CreateEmpty()
    {
        return new MapCellData();
    }

    public static MapCellData CreateComingSoon()
    {
        return new MapCellData() { Name = "Coming Soon" };
    }

    public static MapCellData CreateMapTemplate(string name, bool isOpen)
    {
        return new MapCellData() { Name = name, IsOpen = isOpen };
    }

    public static MapCellData CreateMapTemplate(MapDataBlock data, bool isOpen, bool isNew, int star)
    {
        return new MapCellData() { mapdata = data, Name = data.Name, IsOpen = isOpen, IsNew = isNew, Star = star };
    }
}
