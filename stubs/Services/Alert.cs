// Stand-in for the alert plug-in's Alert class (PaperPlaneTools), which the game only names.
namespace PaperPlaneTools
{
    public class Alert { }
}
