/*
 * Shop scene parameter that passes the return scene data to the base class and adds is_item_,
 * which makes CreateTab open the item tab.
 */
using Common;

public class ShopSceneParameter : PushSceneParameter
{
    public bool is_item_;

    public ShopSceneParameter()
    {
    }

    public ShopSceneParameter(SceneName pop_scene_name, object pop_scene_parameter) : base(pop_scene_name, pop_scene_parameter)
    {
    }

    public ShopSceneParameter(SceneName pop_scene_name, object pop_scene_parameter, bool is_item) : base(pop_scene_name, pop_scene_parameter)
    {
        is_item_ = is_item;
    }
}
