/// <summary>
/// A serializable save record for one player: id, currency, unlocked track numbers, tutorial
/// progress and the advert preference. A new profile starts with currency 0, only track 1 unlocked,
/// tutorial at 0 and adverts on. ProfileFromPlayer copies these values from a Race.Player. merge
/// folds another profile into this one.
/// </summary>
[System.Serializable]
public class Profile : ISaveable{
	private string id;
	private uint currency; 			// currency of the player
	private int[] unlockedTracks; 	// list of integers with the names of the unlocked tracks
	private Formula.Tutorial tutorial;
	
	private bool showAdverts;		// specifies if the player will watch adds

	public Profile (string playerId){
		id = playerId;
		currency = 0;

		unlockedTracks = new int[1];
		// SetValue(1, 0) stores the value 1 at index 0.
		unlockedTracks.SetValue(1,0); //first track unlocked at the start
		tutorial = new Formula.Tutorial(0);
		showAdverts = true;
	}

	public static Profile ProfileFromPlayer(Race.Player player){
		Profile p = new Profile(player.getId());
		p.Currency = player.getCurrency();
		p.UnlockedTracks = player.getUnlockedTracks();
		p.Tutorial = player.getTutorial();
		p.showAdverts = player.getShowAdverts();
		return p;
	}

	/*properties*/
	public string Id{
		get{    return id;	}
		set{ 	id = value; }
	}
	public uint Currency{
		get{    return currency;	}
		set{ 	currency = value; }
	}
	public int[] UnlockedTracks{
		get{    return unlockedTracks;	}
		set{ 	unlockedTracks = value; }
	}
	public Formula.Tutorial Tutorial{
		get{    return tutorial;	}
		set{	tutorial = value; }
	}
	public bool ShowAdverts{
		get{    return showAdverts;	}
		set{ 	showAdverts = value; }
	}
	
	/*functions*/
	public string GetObjectId(){
		return (string.Format("playerProfile", id));
	}
	
	public bool isComplete(){
		if( unlockedTracks == null || currency < 0 ){
			return false;
		}
		return true;
	}
	
	public void merge(Profile other){
		if ( other.currency >= 0){
			this.currency = other.currency;
		}
		
		if( other.unlockedTracks != null){
			// Builds the union of both track lists, keeping this profile's order and appending new
			// tracks from other. Example: [1, 2] merged with [2, 3] gives [1, 2, 3].
			System.Collections.Generic.List<int> aux = new System.Collections.Generic.List<int>(this.UnlockedTracks);

			foreach(int track in other.UnlockedTracks){
				if(!aux.Contains(track)){
					aux.Add(track);
				}
			}
			
			this.unlockedTracks = aux.ToArray();
		}
		
		if( other.tutorial != null){
			// How tutorial progress combines is left to Formula.Tutorial.merge.
			this.tutorial.merge(other.tutorial);
		}
	}
}
