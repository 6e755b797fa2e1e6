/*
 * The cash icon's flight; it flies as HD_FlyCtrl does.
 */
namespace proCarMaker
{
    public class Money_FlyCtrl : HD_FlyCtrl
    {
    }
}
