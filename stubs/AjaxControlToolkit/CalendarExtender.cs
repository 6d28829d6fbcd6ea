// Stand-in for AjaxControlToolkit's CalendarExtender, which NuGet does not serve here.
// It holds the members that the pages' markup sets and renders no pop-up calendar.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
        public string TargetControlID { get; set; }
        public string Format { get; set; }
    }
}
