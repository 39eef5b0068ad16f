/*
 * Three re-enable choices; ReenableWithoutNotification aliases Reenable's value zero.
 */
namespace daldaTia.iwAgent
{

    public enum EnumEnable
    {
        Reenable = 0,
        NotReenable = 1,
        ReenableAndNotify = 2,
        ReenableWithoutNotification = Reenable,
    }




}
