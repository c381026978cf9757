/// <summary>
/// Describes one named animation sequence for a clip: an optional start clip, a middle clip, an
/// optional end clip, and whether the middle part loops. AnimationSequences holds one shared static
/// instance per behavior. The one-shot entries set only MiddleSequence and leave Looping false. The
/// mood entries set all three parts and loop the middle.
/// </summary>
public class AnimationSequenceData
{
	/// <summary>
	/// Left null in entries that only play a middle clip.
	/// </summary>
	public string StartSequence;
	/// <summary>
	/// Set in every entry defined in AnimationSequences.
	/// </summary>
	public string MiddleSequence;
	public string EndSequence;
	/// <summary>
	/// Defaults to false, so entries that omit it play their middle clip once.
	/// </summary>
	public bool Looping;
}

public class AnimationSequences
{
	/// <summary>
	/// The entries are public, non-readonly and shared, so changing a field on one affects every
	/// caller that uses it. This default idle entry has only a looping middle clip, with no start
	/// or end clip.
	/// </summary>
	public static AnimationSequenceData DefaultSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Idel01",
		Looping = true
	};
	/// <summary>
	/// IdleSequence1 and IdleSequence2 play their clip once because Looping is left at false.
	/// </summary>
	public static AnimationSequenceData IdleSequence1 = new AnimationSequenceData()
	{
		MiddleSequence = "Idel02"
	};
	public static AnimationSequenceData IdleSequence2 = new AnimationSequenceData()
	{
		MiddleSequence = "Idel03"
	};
	public static AnimationSequenceData CaressSequence  = new AnimationSequenceData()
	{
		MiddleSequence = "Caresse",
		Looping = true
	};
	public static AnimationSequenceData TiredSequence  = new AnimationSequenceData()
	{
		MiddleSequence = "Fatigue_Boucle",
		Looping = true
	};
	/// <summary>
	/// A three-part layout of start clip, looping middle clip and end clip. Every entry from here
	/// through ListenSequence follows the same pattern.
	/// </summary>
	public static AnimationSequenceData SleepSequence = new AnimationSequenceData()
	{
		StartSequence = "Dodo_Start",
		MiddleSequence = "Dodo_Boucle",
		EndSequence = "Dodo_Fin",
		Looping = true
	};
	public static AnimationSequenceData CrySequence = new AnimationSequenceData()
	{
		StartSequence = "Pleure_Start",
		MiddleSequence = "Pleure_Boucle",
		EndSequence = "Pleure_Fin",
		Looping = true
	};
	public static AnimationSequenceData IllSequence = new AnimationSequenceData()
	{
		StartSequence = "Malade_Start",
		MiddleSequence = "Malade_Boucle",
		EndSequence = "Malade_Fin",
		Looping = true
	};
	public static AnimationSequenceData HungrySequence = new AnimationSequenceData()
	{
		StartSequence = "Faim_Start",
		MiddleSequence = "Faim_Boucle",
		EndSequence = "Faim_Fin",
		Looping = true
	};
	public static AnimationSequenceData SadSequence = new AnimationSequenceData()
	{
		StartSequence = "Deprime_Start",
		MiddleSequence = "Deprime_Boucle",
		EndSequence = "Deprime_Fin",
		Looping = true
	};
	public static AnimationSequenceData HappySequence = new AnimationSequenceData()
	{
		StartSequence = "Heureux_Start",
		MiddleSequence = "Heureux_Boucle",
		EndSequence = "Heureux_Fin",
		Looping = true
	};
	public static AnimationSequenceData LaughSequence = new AnimationSequenceData()
	{
		StartSequence = "Contant_Start",
		MiddleSequence = "Contant_Boucle",
		EndSequence = "Contant_Fin",
		Looping = true
	};
	public static AnimationSequenceData EatSequence = new AnimationSequenceData()
	{
		StartSequence = "Manger_Start",
		MiddleSequence = "Manger_Boucle",
		EndSequence = "Manger_Fin",
		Looping = true
	};
	public static AnimationSequenceData AngrySequence = new AnimationSequenceData()
	{
		StartSequence = "Venere_Start",
		MiddleSequence = "Venere_Boucle",
		EndSequence = "Venere_Fin",
		Looping = true
	};
	public static AnimationSequenceData ListenSequence = new AnimationSequenceData()
	{
		StartSequence = "Ecouter_Start",
		MiddleSequence = "Ecouter_Boucle",
		EndSequence = "Ecouter_Fin",
		Looping = true
	};
	/// <summary>
	/// From here to the end the entries are single clips, and only TalkSequence loops.
	/// </summary>
	public static AnimationSequenceData WinSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Win"
	};
	public static AnimationSequenceData MockingSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Grimace"
	};
	public static AnimationSequenceData TouchSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Touch"
	};
	public static AnimationSequenceData NoSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Non"
	};
	public static AnimationSequenceData YesSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Oui"
	};
	public static AnimationSequenceData RightSlapSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Claque_Droite"
	};
	public static AnimationSequenceData LeftSlapSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Claque_Gauche"
	};
	public static AnimationSequenceData TalkSequence = new AnimationSequenceData()
	{
		MiddleSequence = "Parler",
		Looping = true
	};
}
