/*
 * Keeps story progress in static fields. LoadData reads every story from a Resources JSON file and
 * a status list from disk, one string per story. Entries of "0" are marked Locked, and entries of
 * "2" are put into their dragon's bucket. AddNewStory marks a story "2", evicts the oldest once
 * the bucket holds BucketSize stories (marking it "3") and saves. ReturnNextStory and
 * ReturnCurrentStory walk a bucket with CurrentStoryIndex. StoryBuckets needs a list for a
 * DragonID before any of these touch it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using Dragons.Definitions;

public class StoryManager : MonoBehaviour {

    /// <summary>
    /// Keyed by DragonID; each list holds stories in arrival order, trimmed to BucketSize by
    /// AddNewStory.
    /// </summary>
    public static Dictionary<int, List<StoryDefinition>> StoryBuckets = 
        new Dictionary<int, List<StoryDefinition>>();
    
    public static Stories AllStories = new Stories();
    
    public static StoriesRecieved storydata = new StoriesRecieved();
    
    //save/retrieve current member for each bucket to restore state-
    public static int CurrentStoryIndex = 0;
    /// <summary>
    /// -1 means no newly added story is waiting to be shown first.
    /// </summary>
    public static int NewStoryQueue = -1;
    
    public static int BucketSize = 10;
    
	// Use this for initialization
	void Start () {
        List<StoryDefinition> GregList = new List<StoryDefinition>();
        List<StoryDefinition> AliceList = new List<StoryDefinition>();
	}
    
    public static void LoadData(){
    	bool webbuild = false;
        
        TextAsset storyjson = (TextAsset)Resources.Load("data/StoryData");
        AllStories = JsonReader.Deserialize<Stories>(storyjson.text);
        
        string storypath = Application.persistentDataPath + "/StoryStatus.data";
        bool copyfromstreamingassets=false;
        
        // With webbuild false the status lives in a file under the persistent data path; otherwise
        // it lives in PlayerPrefs under StoryStatus.
        if(webbuild)
        {
	    	if(PlayerPrefs.HasKey("StoryStatus"))
	    	{
	    		storydata = JsonReader.Deserialize<StoriesRecieved>(PlayerPrefs.GetString("StoryStatus"));
	    	}
	    	else
	    	{
	    		copyfromstreamingassets = true;
	    	}
        }
        else
        {
        	
        	if(File.Exists(storypath))
        		storydata = (StoriesRecieved)EasySerializer.DeserializeObjectFromFile(storypath);
        	else
        		copyfromstreamingassets = true;
        }
        
        // On first run every story starts at "0" (locked) and the new list is saved at once.
        if(copyfromstreamingassets)
		{
        	storydata.StoryList = new List<string>();
        	for(int i = 0;i<AllStories.StoryList.Count;i++)
        	{
        		storydata.StoryList.Add("0");        		
        	}
        	
        	if(webbuild)
        	{
        		string jsona = JsonWriter.Serialize(storydata);
        	
        		PlayerPrefs.SetString("StoryStatus",jsona);
	        	PlayerPrefs.Save();
        	}
        	else
        		EasySerializer.SerializeObjectToFile(storydata,storypath);
         	
        	
        }
        
        // Pads the saved list with "0" for stories added since it was written. LoadData indexes it
        // by position while AddNewStory indexes it by story ID, so IDs must match list positions.
        for(int i = 0;i<AllStories.StoryList.Count;i++)
        {
        	if(i >= storydata.StoryList.Count)
        		storydata.StoryList.Add("0");
        	string readstatus = storydata.StoryList[i];
        	
        	AllStories.StoryList[i].Locked = readstatus=="0" ? true : false;
        	
        	
        	if(readstatus=="2")
        	{
        		StoryBuckets[AllStories.StoryList[i].DragonID].Add(AllStories.StoryList[i]);
        	}
        	
        }
    }
    
    public static void SaveData()
    {
    	bool webbuild = false;
    	string storypath = Application.persistentDataPath + "/StoryStatus.data";
        if(webbuild)
        {
	        string jsona = JsonWriter.Serialize(storydata);
	        
	        PlayerPrefs.SetString("StoryStatus",jsona);
	        PlayerPrefs.Save();
        }
        else
        {
    		EasySerializer.SerializeObjectToFile(storydata,storypath);
        }
    }
    
    public static StoryDefinition ReturnCurrentStory(int DragonID)
    {
        //find the selected index to pop
        return StoryBuckets[DragonID][CurrentStoryIndex];
    }
    
    public static StoryDefinition ReturnNextStory(int DragonID)
    {
        //find the selected index
        List<StoryDefinition> bucket = StoryBuckets[DragonID];
        int next = 0;
        // A queued index wins and is consumed. Otherwise the index advances and wraps to 0 after
        // the last story: in a bucket of 3, index 2 goes to 0. The bucket must not be empty.
        if(NewStoryQueue!=-1)
        {
        	next=NewStoryQueue;
        	NewStoryQueue=-1;
        }
        else if(CurrentStoryIndex < bucket.Count-1)
        {
            next = CurrentStoryIndex+1;
        }
        
        StoryDefinition s = bucket[next];
        
        CurrentStoryIndex = next;
        return s;
    }
    
    public static void AddNewStory(StoryDefinition story,int DragonID)
    {
	    	List<StoryDefinition> bucket = StoryBuckets[DragonID];
    	
    		//remove the 0 story after buffer exceeded
    		if(bucket.Count>=BucketSize)
    		{
    			storydata.StoryList[bucket[0].ID]="3";
    			bucket.RemoveAt(0);
    		}
    		
    		//add new story and mark its index for next story use
    		storydata.StoryList[story.ID]="2";
    		bucket.Add(story);
    		StoryBuckets[DragonID]=bucket;
    		
    		// If the same story ID is already in the bucket, FindIndex returns the earlier copy,
    		// not the one just added.
    		int myindex = bucket.FindIndex(x=>x.ID==story.ID);
    		
    		NewStoryQueue = myindex;
	        
	        // Every addition is saved immediately.
	        SaveData();
    }
}
