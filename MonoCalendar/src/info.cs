using System.Windows.Forms;

namespace MonoCalendar
{
	/// <summary>
	/// The information panel shown beside the calendar when the Info toggle is pushed.
	/// </summary>
	public class info : UserControl
	{
	}
}
