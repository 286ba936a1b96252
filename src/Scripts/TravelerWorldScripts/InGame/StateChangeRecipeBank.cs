/*
 * Turns a raw ingredient into its fried version when it is dragged onto a frying container. A
 * static list maps an ingredient sprite name to a fried sprite name and an atlas folder.
 * testSetNewState swaps the sprite, marks the item cooked and returns whether it did so.
 */
using UnityEngine;
using System.Collections.Generic;

public struct StateChangeRecipe
{
    public string itemToChange;
    public string path;
    public string changedItem;

    public StateChangeRecipe(string itemToChange, string path, string changedItem)
    {
        this.itemToChange = itemToChange;
        this.path = path;
        this.changedItem = changedItem;
    }
}

public class StateChangeRecipeBank : MonoBehaviour
{
    private static List<StateChangeRecipe> recipes;

    void Awake()
    {
        initRecipes();
    }

    void Reset()
    {
        initRecipes();
    }

    public static void initRecipes()
    {
        recipes = new List<StateChangeRecipe>();

        recipes.Add(new StateChangeRecipe("Chicken", "Graphics/Restaurant/Items_SUFFIX/", "ChickenFried"));
        recipes.Add(new StateChangeRecipe("Steak", "Graphics/Restaurant/Items_SUFFIX/", "SteakFried"));
        recipes.Add(new StateChangeRecipe("Fish", "Graphics/Restaurant/Items_SUFFIX/", "FishFried"));
    }

    public static bool testSetNewState(GameObject dragObj, GameObject restObj, bool alreadyCooked = false)
    {
        if (restObj.GetComponent<SpriteRenderer>() == null)
            return false;

        if (dragObj.GetComponent<SpriteRenderer>() == null)
            return false;

        // Without alreadyCooked, restObj must have a FryingContainerSurface; alreadyCooked also
        // skips the same-name check below.
        if (!restObj.GetComponent<FryingContainerSurface>() && !alreadyCooked)
            return false;

        if (recipes == null)
            initRecipes();

        string dragName = dragObj.GetComponent<GeneralItem>().sprite.name;
        string restName = restObj.GetComponent<GeneralItem>().sprite.name;

        if (dragName == restName && !alreadyCooked)
            return false;

        // Matches only the dragged item's exact sprite name: "Chicken" becomes "ChickenFried" from
        // the Restaurant folder, while "ChickenFried" matches nothing.
        StateChangeRecipe newItem = getRecipeContainingIngredient(dragName);
        if (newItem.changedItem != null)
        {
            string defaultPath =  Utilities.Instance.SetDefaultSuffixInPath(newItem.path);
            dragObj.GetComponent<SpriteRenderer>().sprite = SpriteTextureLoader.GetSprite(defaultPath, newItem.changedItem);
            // The loader's spriteName is updated too, so it names the sprite now shown.
            dragObj.GetComponent<SpriteTextureLoader>().spriteName = newItem.changedItem;
            dragObj.GetComponent<GeneralItem>().isCooked = true;
            return true;
        }

        return false;
    }

    public static StateChangeRecipe getRecipeContainingIngredient(string ingredient)
    {
        foreach (StateChangeRecipe recipe in recipes)
        {
            if (recipe.itemToChange == ingredient)
                return recipe;
        }

        // The default struct has a null changedItem, which the caller reads as no recipe.
        return new StateChangeRecipe();
    }
}
