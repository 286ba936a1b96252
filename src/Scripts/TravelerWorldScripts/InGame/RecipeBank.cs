/*
 * Combines two food items into a cooked dish. A static list pairs two ingredient sprite names with
 * a dish prefab path and an atlas name. getCombineToRecipe looks up the pair, spawns the dish,
 * moves the travel bookkeeping from both ingredients onto it, then hides and destroys the
 * ingredients. The list is shared, rebuilt by each Awake or Reset, and built on demand if a lookup
 * comes first. checkValid adds a reaction for fish dishes cooked next to a radio.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipeBank : MonoBehaviour
{
    /// <summary>
    /// Shared by every RecipeBank instance; it stays null until initRecipes runs.
    /// </summary>
    private static List<Recipe> recipes;

    public RecipeBank()
    {
    }

    public static void initRecipes()
    {
        // Each call replaces the list, so repeated Awake calls never duplicate entries.
        recipes = new List<Recipe>();

        // The arguments are the two ingredient sprite names, the dish prefab path under Resources
        // and the atlas name for its sprite; the order of the two ingredients doesn't affect
        // lookup.
        recipes.Add(new Recipe("Tortillas", "Chicken", "Prefabs/Food/ChickenWrap", "Food_1"));
        recipes.Add(new Recipe("Tortillas", "Steak", "Prefabs/Food/SteakTaco", "Food_2"));
        recipes.Add(new Recipe("Tortillas", "Tomato", "Prefabs/Food/TomatoPizza", "Food_2"));
        recipes.Add(new Recipe("Tortillas", "Sausage", "Prefabs/Food/SausageWrap", "Food_2"));
        recipes.Add(new Recipe("Tortillas", "Tofu", "Prefabs/Food/TofuWrap", "Food_2"));
        recipes.Add(new Recipe("Tortillas", "Shrimp", "Prefabs/Food/ShrimpTaco", "Food_2"));
        recipes.Add(new Recipe("Tortillas", "Fish", "Prefabs/Food/FishTaco", "Food_1"));

        recipes.Add(new Recipe("Potato", "Steak", "Prefabs/Food/SwedishMeatballs", "Food_2"));
        recipes.Add(new Recipe("Potato", "Chicken", "Prefabs/Food/ChickenPotatoWedges", "Food_1"));
        recipes.Add(new Recipe("Potato", "Sausage", "Prefabs/Food/SausageMashPotato", "Food_2"));
        recipes.Add(new Recipe("Potato", "Fish", "Prefabs/Food/FishNChips", "Food_1"));
        recipes.Add(new Recipe("Potato", "Cheese", "Prefabs/Food/PotatoGratin", "Food_2"));
        recipes.Add(new Recipe("Potato", "Leek", "Prefabs/Food/PotatoSallad", "Food_2"));

        recipes.Add(new Recipe("Pasta", "Steak", "Prefabs/Food/SpaghettiBolognese", "Food_2"));
        recipes.Add(new Recipe("Pasta", "Chicken", "Prefabs/Food/ChickenPadThai", "Food_1"));
        recipes.Add(new Recipe("Pasta", "Sausage", "Prefabs/Food/ChorizoPasta", "Food_1"));
        recipes.Add(new Recipe("Pasta", "Fish", "Prefabs/Food/FishPasta", "Food_1"));
        recipes.Add(new Recipe("Pasta", "Cheese", "Prefabs/Food/CheesePasta", "Food_1"));
        recipes.Add(new Recipe("Pasta", "Tomato", "Prefabs/Food/TomatoSaucePasta", "Food_2"));
        recipes.Add(new Recipe("Pasta", "Tofu", "Prefabs/Food/TofuNoodles", "Food_2"));
        recipes.Add(new Recipe("Pasta", "Shrimp", "Prefabs/Food/ShrimpNoodles", "Food_2"));

        recipes.Add(new Recipe("Bun", "Steak", "Prefabs/Food/Burger", "Food_1"));
        recipes.Add(new Recipe("Bun", "Chicken", "Prefabs/Food/ChickenBurger", "Food_1"));
        recipes.Add(new Recipe("Bun", "Sausage", "Prefabs/Food/HotDog", "Food_1"));
        recipes.Add(new Recipe("Bun", "Cheese", "Prefabs/Food/CheeseSandwich", "Food_1"));
        recipes.Add(new Recipe("Bun", "Tomato", "Prefabs/Food/TomatoSandwich", "Food_2"));
        recipes.Add(new Recipe("Bun", "Brie", "Prefabs/Food/BrieSandwich", "Food_1"));

        recipes.Add(new Recipe("Baguette", "Sausage", "Prefabs/Food/FrenchHotdog", "Food_1"));
        recipes.Add(new Recipe("Baguette", "Chicken", "Prefabs/Food/ChickenBaguette", "Food_1"));
        recipes.Add(new Recipe("Baguette", "Steak", "Prefabs/Food/KebabBaguette", "Food_1"));
        recipes.Add(new Recipe("Baguette", "Tofu", "Prefabs/Food/BanhMi", "Food_1"));

        recipes.Add(new Recipe("Rice", "Fish", "Prefabs/Food/FishSushi", "Food_1"));
        recipes.Add(new Recipe("Rice", "Cucumber", "Prefabs/Food/CucumberSushi", "Food_1"));
        recipes.Add(new Recipe("Rice", "Shrimp", "Prefabs/Food/ShrimpSushi", "Food_1"));
    }

    void Awake()
    {
        initRecipes();
    }

    void Reset()
    {
        initRecipes();
    }

    public static GameObject getCombineToRecipe(GameObject dragObj, GameObject restObj)
    {
        // Lets a lookup work even if no RecipeBank has woken yet.
        if (recipes == null)
            initRecipes();

        GameObject newObj = null;

        // Items resting in a container that can't cook never combine; items with no parent or a
        // non-container parent carry on.
        if (restObj.transform.parent != null && restObj.transform.parent.GetComponent<ContainerSurface>() != null
            && !restObj.transform.parent.GetComponent<ContainerSurface>().canCookFood)
            return newObj;

        string dragName = dragObj.GetComponent<GeneralItem>().sprite.name;
        string restName = restObj.GetComponent<GeneralItem>().sprite.name;

        // Without this check, two Chicken items would match the first recipe holding Chicken,
        // which is ChickenWrap.
        if (dragName == restName)
            return newObj;

        // Example: dragging "Tortillas" onto "Chicken" collects every recipe with Chicken, then
        // takes the first that also holds Tortillas, giving ChickenWrap with atlas Food_1.
        Recipe newItem = getRecipeContaining(dragName, restName);
        if (newItem.result != null)
        {
            newObj = (GameObject) Instantiate(Resources.Load(newItem.result, typeof(GameObject)));
            // Strips Unity's "(Clone)" suffix so the name matches the prefab name.
            newObj.name = newObj.name.Replace("(Clone)", string.Empty);
			string[] strings = newItem.result.Split ('/');

            SpriteTextureLoader spriteTextureLoader = newObj.AddComponent<SpriteTextureLoader>();
            spriteTextureLoader.spritePath = "Graphics/Food/Items_SUFFIX/" + newItem.atlas;
            // Each result path splits into three parts, so "Prefabs/Food/ChickenWrap" yields the
            // sprite name "ChickenWrap"; every result listed has exactly that form.
            spriteTextureLoader.spriteName = strings[2];
            spriteTextureLoader.LoadSprite();

            ColliderTools.SetMinSizeForCollider(newObj.GetComponent<BoxCollider2D>());
            newObj.transform.position = restObj.transform.position;

            // The dish is registered with the travel handler, along with its prefab path, before
            // both ingredients are removed.
            TravelObjectsHandler.Instance.HandleObjectSceneAddition(newObj.GetComponent<DraggableItem>(), newItem.result);

            TravelObjectsHandler.Instance.HandleObjectSceneRemoval(dragObj.GetComponent<DraggableItemData>(), false);
            TravelObjectsHandler.Instance.HandleObjectSceneRemoval(restObj.GetComponent<DraggableItemData>(), false);

            //Transfer traveling from
            TransferInheritedItemDatas(newObj.GetComponent<DraggableItemData>(), restObj.GetComponent<DraggableItemData>());
            // Runs after the resting ingredient's transfer, so combinedFrom lists restObj's origin
            // first and dragObj's second.
            TransferInheritedItemDatas(newObj.GetComponent<DraggableItemData>(), dragObj.GetComponent<DraggableItemData>());

            // Requires restObj's parent to carry a Surface component; restObj is taken off that
            // surface before the dish drops onto the nearest one.
            restObj.transform.parent.GetComponent<Surface>().RemoveItemFromSurface(restObj.GetComponent<DraggableItem>());
            newObj.GetComponent<DraggableItem>().DropDownToNearestSurface(true, null);

            if (LightManager.Instance)
            {
                // Gives the new dish the current scene tint as a non-background sprite.
                LightManager.Instance.setTintForSprite(newObj.GetComponent<SpriteRenderer>(), false);
            }

            dragObj.GetComponent<DraggableItem>().CancelAllAnimations();
            restObj.GetComponent<DraggableItem>().CancelAllAnimations();
            // The ingredients are hidden at once and destroyed 1.5 seconds later; checkValid below
            // still reads their components this frame.
            dragObj.SetActive(false);
            restObj.SetActive(false);
            Destroy(restObj, 1.5f);
            Destroy(dragObj, 1.5f);

            AudioManager.Play(AudioParams.Create("makeFood", newObj.transform, 0.6f, false, 1F, 1F, 60F, 0F, 0F), false);
            AudioManager.Play(AudioParams.Create("puff", newObj.transform, 0.6f, false, 0F, 1F, 60F, 0F, 0F), false);

            checkValid(dragObj.GetComponent<GeneralItem>(), restObj.GetComponent<GeneralItem>(), newObj.GetComponent<GeneralItem>());

            ParticleManager.addTransformEffect(newObj, "FoodTransformParticles");
            return newObj;
        }
        return newObj;
    }

    private static void checkValid(GeneralItem item1, GeneralItem item2, GeneralItem result)
    {
        // Only dish names containing "fish" or "Fish" trigger the check; any other dish returns at
        // once.
        if (result.name.Contains("fish") || result.name.Contains("Fish"))
        {
            GeneralItem[] items = {item1, item2};

            foreach (GeneralItem cookedItem in items)
            {
                // Requires each ingredient to have a parent; only an ingredient sitting in a
                // frying container leads to a scan of that container's items.
                if (cookedItem.transform.parent.GetComponent<FryingContainerSurface>())
                {
                    GeneralItem[] items2 = cookedItem.transform.parent.GetComponentsInChildren<GeneralItem>();
                    foreach (GeneralItem itemTest in items2)
                    {
                        // Any item there whose name contains "Radio" hides the dish; one with a
                        // ToggleRadio also gets new music, a green "Fish" sprite and disco
                        // lighting.
                        if (itemTest.name.Contains("Radio"))
                        {
                            result.renderer.enabled = false;
                            if (itemTest.GetComponent<ToggleRadio>())
                            {
                                AudioHelper.StopClipWithName(itemTest.GetComponent<ToggleRadio>().musicName, itemTest.transform);
                                itemTest.GetComponent<ToggleRadio>().musicName = "musicTooHot";
                                // The old clip is stopped and musicName switched first, so this
                                // toggle plays "musicTooHot"; if the toggle turned the radio off,
                                // it is toggled again, so it always ends switched on.
                                itemTest.GetComponent<ToggleRadio>().ToggleState();
                                if (!itemTest.GetComponent<ToggleRadio>().hasBeenToggled)
                                    itemTest.GetComponent<ToggleRadio>().ToggleState();
                                itemTest.GetComponent<SpriteTextureLoader>().spriteName = "Fish";
                                itemTest.GetComponent<SpriteTextureLoader>().spritePath =
                                    "Graphics/Restaurant/Items_SUFFIX/Items_1";
                                itemTest.GetComponent<SpriteTextureLoader>().LoadSprite();
                                itemTest.GetComponent<SpriteTextureLoader>().forceAlphaUpdate();
                                itemTest.GetComponent<SpriteRenderer>().color = Color.green;
                                if (LightManager.Instance)
                                {
                                    LightManager.Instance.GoDisco();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private static void TransferInheritedItemDatas(DraggableItemData transferTo, DraggableItemData transferFrom)
    {
        // An ingredient that is itself a combined dish passes on a copy of each origin list it
        // holds; the error is logged, but the copying still happens.
        if (transferFrom.combinedFrom.Count > 0)
        {
            //If it is already combined it has no only a list of objcollections. We transfer them all
            Debug.LogError("ERROR! "+transferFrom+" has already been combined");
            foreach (List<string> list in transferFrom.combinedFrom)
            {
                transferTo.combinedFrom.Add(new List<string>(list));
            }
        }
        else
        {
            //Otherwise it needs to be made a new collection
            List<string> newList = new List<string>();
            // A plain ingredient contributes one list: its uniqueID followed by its originalScene.
            newList.Add(transferFrom.uniqueID);
            newList.Add(transferFrom.originalScene);

            transferTo.combinedFrom.Add(newList);
        }
    }

    public static Recipe getRecipeContaining(string ingredientX, string ingredientY)
    {
        // Narrows the list to recipes holding ingredientY, then picks the first that also holds
        // ingredientX; because every listed pair is unique, swapping the arguments gives the same
        // recipe.
        return getRecipeContainingIngredient(ingredientX, getAllRecipesContaintingIngretient(ingredientY));
    }

    public static List<Recipe> getAllRecipesContaintingIngretient(string ingredient)
    {
        List<Recipe> recipesContaining = new List<Recipe>();
        // A linear scan in list order; it requires initRecipes to have run.
        foreach (Recipe recipe in recipes)
        {
            if (recipe.ingredientX == ingredient || recipe.ingredientY == ingredient)
            {
                recipesContaining.Add(recipe);
            }
        }

        return recipesContaining;
    }

    public static Recipe getRecipeContainingIngredient(string ingredient, List<Recipe> recList)
    {
        foreach (Recipe e in recList)
        {
            if (e.ingredientX == ingredient || e.ingredientY == ingredient)
                return e;
        }

        // No match returns a new empty Recipe, and getCombineToRecipe treats a null result as no
        // dish.
        return new Recipe();
    }
}
