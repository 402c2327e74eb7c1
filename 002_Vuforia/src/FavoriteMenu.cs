/*
 * Keeps the set of favorite product ids, each shown by a FavoriteContainer, and persists it in
 * PlayerPrefs. Each add or remove rewrites the stored list and refreshes the count in the title.
 * LoadFavorites rebuilds the set from the saved string without writing it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FavoriteMenu : MonoBehaviour
{
    [SerializeField] private GameObject _favoritePrefab;
    [SerializeField] private Transform _favoriteParent;
    [SerializeField] private Text _title;

    /// <summary>
    /// Keyed by product id, so a product is listed at most once.
    /// </summary>
    private Dictionary<string, FavoriteContainer> _favorites = new Dictionary<string, FavoriteContainer>();

    public Dictionary<string, FavoriteContainer> Favorites { get { return _favorites; } }

    public bool IsFavorite(string productID)
    {
        return _favorites.ContainsKey(productID);
    }

    private void SaveFavorites()
    {
        string saveString = string.Empty;
        foreach (KeyValuePair<string, FavoriteContainer> kv in _favorites)
        {
            if (string.IsNullOrEmpty(saveString))
            {
                saveString = kv.Key;
            }
            else
            {
                // Ids are joined with ';' in dictionary order. For example, ids a and b save as
                // "a;b", and an empty set saves an empty string.
                saveString += ";" + kv.Key;
            }
        }

        PlayerPrefs.SetString("favorites", saveString);

        UpdateTitle();
    }

    public void LoadFavorites()
    {
        if (!PlayerPrefs.HasKey("favorites"))
        {
            UpdateTitle();
            return;
        }

        string[] savedFavorites = PlayerPrefs.GetString("favorites").Split(';');
        foreach (string fav in savedFavorites)
        {
            // Splitting an empty saved string yields one empty entry, which is skipped here.
            if (string.IsNullOrEmpty(fav))
            {
                continue;
            }
            // Passing load as true stops AddFavorites from saving again for every entry.
            AddFavorites(fav, true);
        }
        UpdateTitle();
    }

    public void AddFavorites(string productID, bool load = false)
    {
        if (_favorites.ContainsKey(productID)) return;

        GameObject fav = Instantiate<GameObject>(_favoritePrefab, _favoriteParent);
        FavoriteContainer fc = fav.GetComponent<FavoriteContainer>();
        // Only a container whose Create succeeds is recorded, but the list is still saved when not
        // loading.
        if (fc.Create(this, productID))
        {
            _favorites.Add(productID, fc);
        }
        else
        {
            MyDebug.Log("Favorite " + productID + " has not been added to favorites list!");
        }

        if (!load) SaveFavorites();
    }

    public void RemoveFavorites(string productID)
    {
        if (!_favorites.ContainsKey(productID)) return;

        _favorites.Remove(productID);

        // If the removed product is the one currently active, its favorite button is refreshed.
        if (PIYRController.instance.ActiveProductObjectContainer != null && PIYRController.instance.ActiveProductObjectContainer.ProductObject._productID == productID)
            PIYRController.instance.SetFavoriteButton(productID);

        SaveFavorites();
    }

    private void UpdateTitle()
    {
        _title.text = LanguageController.Instance.GetTranslation("Favourite_title") + " (" + _favorites.Count + ")";
    }
}
