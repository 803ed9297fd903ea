namespace QUABEVIK.Libewfcs
{
	using System.IO;

	/// <summary>
	/// Defines the interface for matching segment name and file name
	/// allowing to implement a different logic.  
	/// If this interface is needed then new instance should be created before reading WEF file 
	/// and result of GetSegmentStreamProvider() should be passed to a EWFReader constructor.
	/// </summary>
	public interface IEWFSegmentStreamProvider
	{
		/// <summary>
		/// Opens stream for reading the underling file
		/// </summary>
		/// <param name="segmentName">Name of the segment: must follow EWF specification.</param>
		/// <returns>Stream if file is valid, null otherwise.</returns>
		System.IO.Stream GetStream(string segmentName);

		/// <summary>
		/// Checks if the first segment of filename is valid
		/// </summary>
		/// <param name="segmentName">Name of the segment: must follow EWF specification.</param>
		/// <returns>true if file is valid, false otherwise</returns>
		/// <remarks>This function is called once before reading the file.
		/// For E01 file: file name must end with .E01
		/// For EX01 file: file name must end with .EX01 </remarks>
		bool  IsValidFirstSegmentName(string segmentName);
		/// <summary>
		/// Returns name of the next segment already validated using GetStream() and IsValidSegment()
		/// </summary>
		/// <param name="previousSegmentName">Name of the segment: must follow EWF specification.</param>
		/// <returns>Name of the next segment, exception should be thrown on error.</returns>
		string GetNextSegmentName(string previousSegmentName);
		/// <summary>
		/// Closes/deallocate the underling resourcces.
		/// </summary>
		void Close();
	}
}
