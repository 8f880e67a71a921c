namespace Dementia
{
	public class GeneralService
	{
		private static GeneralService instance;

		/// <summary>
		/// An exercise of a research task.
		/// </summary>
		public class Exercise
		{
			public string Name { get; set; }
		}

		public static GeneralService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GeneralService();
				}
				return instance;
			}
		}

		/// <summary>
		/// The exercise being answered; its Name goes with each answer. Empty until one is set.
		/// </summary>
		public Exercise CurrentExercise { get; set; } = new Exercise() { Name = string.Empty };
	}
}
