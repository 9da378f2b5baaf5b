// Stand-in for the HorizontalScrollSnap UI extension: it keeps the current item and page.
using UnityEngine;

public class HorizontalScrollSnap : MonoBehaviour
{
    public int CurrentItem, CurrentPage;

    public void Init(int[] itemsPerPage) { }

    public void JumpToIndex(int item, int page)
    {
        CurrentItem = item;
        CurrentPage = page;
    }
}
