/*
 * Declares enums for event dispatch timing around logging and for consent state.
 */
namespace Alvolix.Events
{
	public enum DispatchOrder
	{
		BeforeLog,
		AfterLog
	}
}

namespace Alvolix.GRDP
{
	public enum ConsentValue
	{
		none,
		accepted,
		declined
	}
}
