namespace MadWizard.WinUSBNet
{
    /// <summary>
    /// The standard USB device class codes; Unknown stands for a class byte that is none of them.
    /// </summary>
    public enum USBBaseClass
    {
        Unknown = -1,
        PerInterface = 0x00,
        Audio = 0x01,
        Communications = 0x02,
        HumanInterface = 0x03,
        Physical = 0x05,
        Image = 0x06,
        Printer = 0x07,
        MassStorage = 0x08,
        Hub = 0x09,
        CommunicationsData = 0x0A,
        SmartCard = 0x0B,
        ContentSecurity = 0x0D,
        Video = 0x0E,
        PersonalHealthcare = 0x0F,
        AudioVideo = 0x10,
        Billboard = 0x11,
        Diagnostic = 0xDC,
        WirelessController = 0xE0,
        Miscellaneous = 0xEF,
        ApplicationSpecific = 0xFE,
        VendorSpecific = 0xFF
    }
}
