/*
 * Records the car body's pose during a race and hands the recording on for saving or upload. On
 * each physics step while the race clock runs, it appends a CarData sample with the current race
 * time to the collection. The race start event stores the starting pose separately. SaveCollection
 * resets the collection's index before saving it through the game settings. EncodeCollection packs
 * the collection into a ghost file and returns the serialized bytes as Base64.
 */
using NordaVel.Engine;
using System;
using UnityEngine;

public class CarDataCollector : MonoBehaviour
{
    public GameObject formula;
    public GameObject formulaBody;
    private RaceTimeController timeController;
    private CarDataCollection collection = new CarDataCollection();

    // Use this for initialization
    private void Start()
    {
        // The RaceTimeController must be on the same GameObject, because FixedUpdate calls it
        // without a null check.
        this.timeController = this.GetComponent<RaceTimeController>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from
        // calling a disabled or destroyed collector.
        RaceStartController.onRaceStart += this.SetStartPosition;
    }

    private void OnDisable()
    {
        RaceStartController.onRaceStart -= this.SetStartPosition;
    }

    public CarDataCollection Collection
    {
        get
        {
            return this.collection;
        }
    }

    private void FixedUpdate()
    {
        // Sampling in FixedUpdate gives one sample per physics step rather than one per rendered
        // frame.
        if ( this.timeController.IsTimeRunning() ) {
            var data = new CarData();
            data.raceTime = RaceTimeController.actualTime;
            data.SetRotation( formulaBody.transform.rotation );
            data.SetPosition( this.formulaBody.transform.position );
            this.collection.AddData( data );
        }
    }

    public void SetStartPosition()
    {
        var data = new CarData();
        data.raceTime = 0;
        data.SetPosition( this.formulaBody.transform.position );
        data.SetRotation( formulaBody.transform.rotation );
        // The start pose always carries race time 0 and is stored apart from the per-step samples.
        this.collection.StartPosition = data;
    }

    public void SaveCollection()
    {
        this.collection.ResetIndex();
        GameSettings.settings.save( this.collection );
    }

    public void SetCollectionId( string collectionName )
    {
        this.Collection.SetObjectId( this.CreateCollectionId( collectionName ) );
    }

    public string CreateCollectionId( string key )
    {
        // For round id 7 and key "best", this returns "7-best".
        return GameSettings.settings.Round.Id + "-" + key;
    }

    public string EncodeCollection(Tracking.Analytics analytics)
    {
        NordaVel.Saves.GhostFile ghost;
        Byte[] bytes;
        var serializer = NordaVel.Saves.GhostFileSerializer.Default();
        try {
            // Compression is tried first. If it throws CompressionFailedException, the failure is
            // logged to analytics and the same collection is serialized again without compression.
            ghost = new NordaVel.Saves.GhostFile( this.Collection, compression: true );
            bytes = serializer.serialize( ghost );

        } catch (NordaVel.Saves.CompressionFailedException) {
            analytics.LogException("Failed to compress ghost with LZ4", false);

            // Retry, but without Compression.
            ghost = new NordaVel.Saves.GhostFile( this.Collection, compression: false );
            bytes = serializer.serialize( ghost );

        } catch (Exception e) {
            throw e;
        }
        return Convert.ToBase64String( bytes );
    }
}
