/*
 * Exposes the fixed integer 5000 through a read-only static property.
 */
namespace IXVEVO.Vision.Dirctr.DNA.DBHndl
{
	public static class DnaDbHandlerResults
	{
		public static int Code { get { return 5_000; } }
	}
}
