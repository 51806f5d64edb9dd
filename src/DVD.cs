using System.Collections;

namespace GUIDVDs
{
	/// <summary>
	/// containt all DVD 
	/// </summary>
	public class DVD
	{
		#region private variables
        private string mSlot;
		private string mOTitle;
		private string mGenre;
		private string mYear;
		private string mDirector;
		private string mCast;
		private string mPlot;
		private string mReview;
		private string mImage;
		private string mRating;
        private string mFileName;
		


        private ArrayList mActor = new ArrayList();
		#endregion

        public DVD()
        {
        }

		/// <summary>
		/// Clean the title remove The A Az Les and put them after a ,
		/// </summary>
		public void cleanTitle()
		{
			string[] prefix = {"The", "A", "Az", "Les"};
			foreach (string pre in prefix)
			{
				// Prefixes are tried in this order on the already rewritten title, so "The A Team"
				// becomes "A Team, The" and then "Team, The, A".
				if (this.OTitle.StartsWith(pre + " "))
				{
					// A match needs the prefix followed by a space, so "Les Miserables" becomes
					// "Miserables, Les" but "Theory" is left alone.
					this.OTitle = this.OTitle.Substring(pre.Length + 1) + ", " + pre;
				}
			}
		}

        public string Slot
        {
            get { return mSlot; }
            set { mSlot = value; }
        }
        
		public string OTitle
		{
			get { return this.mOTitle; }
			set { this.mOTitle = value; }
		}

		public string Genre
		{
			get { return this.mGenre; }
			set
			{
				// Only the part before the first slash is kept: "Drama/Comedy" is stored as
				// "Drama". A slash at position 0 fails the > 0 test, so the whole value is stored
				// unchanged.
				if ( !string.IsNullOrEmpty(value) && value.IndexOf("/") > 0)
				{
					string[] t = value.Split( new char[]{'/'} );
					this.mGenre = t[0];
				}
				else this.mGenre = value;
			}
		}

		public string Year
		{
			get { return this.mYear; }
			set { this.mYear = value; }
		}

		public string Director
		{
			get { return this.mDirector; }
			set { this.mDirector = value; }
		}

		public string Cast
		{
			get { return this.mCast; }
			set { this.mCast = value;}
		}

		/// <summary>
		/// save a middle-clean actor to a list
		/// </summary>
		/// <param name="Actor">actor name</param>
		public void SetActor(string Actor)
		{
			// Actor must not be null. Blank names are skipped, but a name that passes is stored
			// untrimmed, keeping any surrounding spaces.
			if ( !string.IsNullOrEmpty (Actor.Trim()))
			{
				this.mActor.Add(Actor);
			}
		}

		/// <summary>
		/// Clear the list of the previous actors found as not to duplicate
		/// </summary>
		public void ClearActor()
		{
			this.mActor.Clear();
		}

		/// <summary>
		/// Split every line from Cast in another list for purpose
		/// </summary>
		public void SplitActors()
		{
			// The list is emptied first so calling this again after Cast changes does not
			// duplicate names.
			this.ClearActor();
			if(!string.IsNullOrEmpty(this.mCast))
			{
				string[] tl = this.mCast.Split(new char[] {'\n'});
				// A Cast with a single line, or with no newline at all, yields no actors.
				if (tl.Length > 1) 
				{
					for(int i=0; i < tl.Length; i++)
					{
						// Only lines of the form "Name as Role" contribute. "Tom Hanks as Forrest"
						// gives "Tom Hanks", and lines without " as " are skipped.
						int end = tl[i].IndexOf(" as ");
						if (end >= 0)
						{
							string Act = tl[i].Substring(0, end);
							this.SetActor(Act);
						}
					}
				}
			}
		}

		/// <summary>
		/// Get a specific actor from the list
		/// </summary>
		public string GetActor(int index)
		{
			string Act = "";
			// An index that is negative or past the end returns an empty string instead of
			// throwing.
			if (this.mActor.Count > index && index >= 0)
			{
				Act = (string)this.mActor[index];
			}
			return Act;
		}
		
		
		/// <summary>
		/// return true if this DVD contain Actors
		/// </summary>
		public bool HaveActor()
		{
			return this.mActor.Count > 0;
		}

		public int ActorCount()
		{
			return this.mActor.Count;
		}

		public string Plot
		{
			get { return this.mPlot; }
			set { this.mPlot = value; }
		}

		public string Review
		{
			get { return this.mReview; }
			set { this.mReview = value; }
		}

		public string Image
		{
			get { return this.mImage; }
			set { this.mImage = value; }
		}

		public string Rating
		{
			get { return this.mRating; }
			set { this.mRating = value; }
		}

        public string FileName
        {
            get { return this.mFileName; }
            set { this.mFileName = value; }
        }
	}
}
