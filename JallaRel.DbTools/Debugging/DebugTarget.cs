namespace JallaRel.DbTools.Debugging
{
	public enum DebugTargetType
	{
		/// <summary>
		/// TargetData is the stored routine object.
		/// </summary>
		Function,
		/// <summary>
		/// TargetData is the document holding the routine.
		/// </summary>
		Document
	}

	/// <summary>
	/// What a debug engine is asked to launch.
	/// </summary>
	public class DebugTarget
	{
		private DebugTargetType targetType;
		private object targetData;

		public DebugTarget(DebugTargetType targetType, object targetData)
		{
			this.targetType = targetType;
			this.targetData = targetData;
		}

		public DebugTargetType TargetType
		{
			get { return targetType; }
		}

		public object TargetData
		{
			get { return targetData; }
		}
	}
}
