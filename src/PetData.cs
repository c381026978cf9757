/*
 * Converts a pet between the server model, the local protobuf save and a visiting garden pet, in
 * paired export/import methods. Dates travel as round-trip strings with a UTC offset. Energy,
 * happiness, health, hungriness and evolution are kept as strings passed through Xea.Of on both
 * write and read. After each import, skin, background, poo and decoration ids that ItemManager
 * does not know are replaced by defaults or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using LocalSave = com.evlefen.LocalSave;

/// <summary>
/// One pet's record. It converts to and from the server Drarovio, the local protobuf PbPet, and a
/// visiting GardenPet. Every import ends with CheckDeletedItems.
/// </summary>
public class PetData
{
    public string Uid;
    public string Name;
    public int DrarovioTypeId;
    public int Age;
    public int EvolutionTypeId;

    public DateTime SaveDate;
    public DateTime StartDate;
    public DateTime LastGiftDate;

    /// <summary>
    /// Backing string for Energy; null or empty reads as 0, so a new PetData reports 0 until a
    /// value is set.
    /// </summary>
    private string _energy;
    public float Energy
    {
        get
        {
            if (string.IsNullOrEmpty(_energy)) return 0;
            else return float.Parse(Xea.Of(_energy), CultureInfo.InvariantCulture);
        }
        // The float is written with invariant culture before Xea.Of, and the getter parses with
        // invariant culture after Xea.Of, so a decimal point survives on any locale.
        set => _energy = Xea.Of(value.ToString(CultureInfo.InvariantCulture));
    }

    public float Beauty;
    public float Weight;
    public float Dirtiness;
    public float DirtinessTendency;
    public float WeightTendency;
    public float Kindness;
    public float Malice;

    /// <summary>
    /// Same string-backed scheme as Energy.
    /// </summary>
    private string _happiness;
    public float Happiness
    {
        get
        {
            if (string.IsNullOrEmpty(_happiness)) return 0;
            else return float.Parse(Xea.Of(_happiness), CultureInfo.InvariantCulture);
        }
        set => _happiness = Xea.Of(value.ToString(CultureInfo.InvariantCulture));
    }

    private string _health;
    public float Health
    {
        get
        {
            if (string.IsNullOrEmpty(_health)) return 0;
            else return float.Parse(Xea.Of(_health), CultureInfo.InvariantCulture);
        }
        set => _health = Xea.Of(value.ToString(CultureInfo.InvariantCulture));
    }

    private string _hungriness;
    public float Hungriness
    {
        get
        {
            if (string.IsNullOrEmpty(_hungriness)) return 0;
            else return float.Parse(Xea.Of(_hungriness), CultureInfo.InvariantCulture);
        }
        set => _hungriness = Xea.Of(value.ToString(CultureInfo.InvariantCulture));
    }

    private string _evolution;
    public float Evolution
    {
        get
        {
            if (string.IsNullOrEmpty(_evolution)) return 0;
            else return float.Parse(Xea.Of(_evolution), CultureInfo.InvariantCulture);
        }
        set => _evolution = Xea.Of(value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Item ids of the four decoration slots; CheckDeletedItems sets 0 when an id is unknown to
    /// ItemManager.
    /// </summary>
    public int BottomLeftDecoration;
    public int BottomRightDecoration;
    public int TopLeftDecoration;
    public int TopRightDecoration;
    public int Background;

    public int ConsecutivDays;

    public int PooItemId;

    /// <summary>
    /// Lists start empty because FromNetwork and FromGarden Add to Skins rather than replacing it,
    /// while FromLocal replaces every list.
    /// </summary>
    public List<int> States = new List<int>();
    public List<SerializableVector3> PooPositions = new List<SerializableVector3>();
    public List<SerializableSkin> Skins = new List<SerializableSkin>();
    public List<PetRefusal> Refusals = new List<PetRefusal>();
    public long Likes;

    public Drarovio ToNetwork()
    {
        // ToDictionary throws ArgumentException if two skins share a SkinType, so this needs at
        // most one skin per type.
        var skins = Skins.ToDictionary(skin => skin.SkinType, skin => skin.ItemId);

        Drarovio drarovio = new Drarovio
        {
            Uid = Uid,
            Account = User.Instance.Uid,
            SaveDate = SaveDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture)
        };

        // Dates use seven fractional digits and an offset such as +02:00, which DateTime.Parse in
        // FromNetwork reads back.
        drarovio.Creation = new Creation
        {
            Name = Name,
            BirthDate = StartDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture),
            Breed = DrarovioTypeId
        };

        drarovio.Gift = LastGiftDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture);
        drarovio.ConsecutivGift = ConsecutivDays;

        drarovio.Evolution = new Evolution
        {
            Age = Age,
            Type = EvolutionTypeId
        };

        // An empty slot is sent as -1; FromNetwork adds a skin only for ids above 0.
        drarovio.Customization = new Customization
        {
            Hat = skins.ContainsKey(SkinType.HEAD) ? skins[SkinType.HEAD] : -1,
            Mask = skins.ContainsKey(SkinType.FACE) ? skins[SkinType.FACE] : -1,
            Accessory = skins.ContainsKey(SkinType.ACCESSORY) ? skins[SkinType.ACCESSORY] : -1,
            Background = Background,
            PooItemId = PooItemId
        };

        drarovio.Decoration = new Com.Pelnerix.Dofuspets.Swagger.Model.Decoration
        {
            BottomLeft = BottomLeftDecoration,
            BottomRight = BottomRightDecoration,
            TopLeft = TopLeftDecoration,
            TopRight = TopRightDecoration,
        };

        // States become nullable ints and each poo keeps only X and Y; FromNetwork sets Z back to
        // 0.
        drarovio.Meters = new Meters
        {
            States = States.ConvertAll<int?>(i => new int?(i)),
            Poos = PooPositions.ConvertAll<Com.Pelnerix.Dofuspets.Swagger.Model.Poo>(input => new Com.Pelnerix.Dofuspets.Swagger.Model.Poo { X = input.X, Y = input.Y }),
            Life = Health,
            Joy = Happiness,
            Satiety = Hungriness,
            Energy = Energy,
            Weight = Weight,
            WeightTendency = WeightTendency,
            Dirtiness = Dirtiness,
            DirtinessTendency = DirtinessTendency,
            Kindness = Kindness,
            Malice = Malice,
            Beauty = Beauty,
            Evolution = Evolution
        };

        // PetRefusal.Date is a DateTime binary long; it is rebuilt as a DateTime and sent as a
        // string, and FromNetwork turns it back with ToBinary.
        drarovio.Refusals = Refusals.ConvertAll<Refusal>(r => new Refusal
        {
            Bontarian = r.Bontarian,
            Date = DateTime.FromBinary(r.Date).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture),
            DesireType = (int) r.DesireType
        });
        drarovio.Likes = Likes;
        return drarovio;
    }

    public void FromNetwork(Drarovio drarovio)
    {
        Uid = drarovio.Uid;
        Name = drarovio.Creation.Name;
        // BirthDate has no fallback, so a null or bad value makes DateTime.Parse throw; the save
        // and gift dates below fall back to now instead.
        StartDate = DateTime.Parse(drarovio.Creation.BirthDate);
        SaveDate = !string.IsNullOrEmpty(drarovio.SaveDate) ? DateTime.Parse(drarovio.SaveDate) : DateTime.Now;
        LastGiftDate = !string.IsNullOrEmpty(drarovio.Gift) ? DateTime.Parse(drarovio.Gift) : DateTime.Now;

        DrarovioTypeId = drarovio.Creation.Breed ?? default(int);
        Age = drarovio.Evolution.Age ?? default(int);
        // An age of 0 forces evolution type 0, whatever the server sent.
        EvolutionTypeId = (Age == 0) ? 0 : drarovio.Evolution.Type ?? default(int);

        // A null id becomes -1 and fails the test, as does 0: Hat 0 adds nothing, Hat 12 adds a
        // HEAD skin with item 12.
        if ((drarovio.Customization.Hat ?? -1) > 0)
        {
            Skins.Add(new SerializableSkin {SkinType = SkinType.HEAD, ItemId = drarovio.Customization.Hat ?? default(int)});
        }

        if ((drarovio.Customization.Mask ?? -1) > 0)
        {
            Skins.Add(new SerializableSkin {SkinType = SkinType.FACE, ItemId = drarovio.Customization.Mask ?? default(int)});
        }

        if ((drarovio.Customization.Accessory ?? -1) > 0)
        {
            Skins.Add(new SerializableSkin
                {SkinType = SkinType.ACCESSORY, ItemId = drarovio.Customization.Accessory ?? default(int)});
        }

        // Background and PooItemId change only for positive ids; otherwise the current value stays
        // and CheckDeletedItems swaps it for the default if ItemManager lacks it.
        if ((drarovio.Customization.Background ?? -1) > 0)
        {
            Background = drarovio.Customization.Background ?? default(int);
        }
        
        if ((drarovio.Customization.PooItemId ?? -1) > 0)
        {
            PooItemId = drarovio.Customization.PooItemId ?? default(int);
        }

        // Missing decoration ids become 0.
        BottomLeftDecoration = drarovio.Decoration.BottomLeft ?? default(int);
        BottomRightDecoration = drarovio.Decoration.BottomRight ?? default(int);
        TopLeftDecoration = drarovio.Decoration.TopLeft ?? default(int);
        TopRightDecoration = drarovio.Decoration.TopRight ?? default(int);

        // States and poos are replaced only when the server sends them, otherwise the current
        // lists stay.
        if(drarovio.Meters.States != null) States = drarovio.Meters.States.ConvertAll<int> (i => i ?? default(int));
        if(drarovio.Meters.Poos != null) PooPositions = drarovio.Meters.Poos.ConvertAll<SerializableVector3> (
            input => new SerializableVector3(input.X ?? default(float), input.Y ?? default(float), 0));

        // Missing meters become 0.
        Health = drarovio.Meters.Life ?? default(int);
        Happiness = drarovio.Meters.Joy ?? default(int);
        Hungriness = drarovio.Meters.Satiety ?? default(int);
        Energy = drarovio.Meters.Energy ?? default(int);
        Weight = drarovio.Meters.Weight ?? default(int);
        WeightTendency = drarovio.Meters.WeightTendency ?? default(int);
        Dirtiness = drarovio.Meters.Dirtiness ?? default(int);
        DirtinessTendency = drarovio.Meters.DirtinessTendency ?? default(int);
        Kindness = drarovio.Meters.Kindness ?? default(int);
        Malice = drarovio.Meters.Malice ?? default(int);
        Beauty = drarovio.Meters.Beauty ?? default(int);
        Evolution = drarovio.Meters.Evolution ?? default(int);

        ConsecutivDays = drarovio.ConsecutivGift ?? default(int);

        // Each refusal date string is parsed and stored as a binary long, matching ToNetwork and
        // the local save.
        if (drarovio.Refusals != null) Refusals = drarovio.Refusals.ConvertAll(r => new PetRefusal
        {
            Bontarian = r.Bontarian ?? default(bool),
            Date = DateTime.Parse(r.Date).ToBinary(),
            DesireType = (PetDesireManager.DesireType) (r.DesireType ?? default(int))
        });
        // CheckDeletedItems runs last, so it checks the skins added above as well as any already
        // in the list.
        Likes = drarovio.Likes ?? 0;

        CheckDeletedItems();
    }


    public void FromGarden(GardenPet drarovio)
    {
        Uid = drarovio.Uid;
        Name = drarovio.Creation.Name;
        StartDate = DateTime.Parse(drarovio.Creation.BirthDate);
        // A visitor takes its identity and looks from the garden record, gets both dates set to
        // now, full health, happiness, hungriness and energy at 100, and the other meters at 0;
        // decorations, states, poos, refusals, likes and PooItemId are not touched.
        SaveDate = DateTime.Now;
        LastGiftDate = DateTime.Now;

        DrarovioTypeId = drarovio.Creation.Breed ?? default(int);
        Age = drarovio.Evolution.Age ?? default(int);
        EvolutionTypeId = (Age == 0) ? 0 : drarovio.Evolution.Type ?? default(int);

        if ((drarovio.Customization.Hat ?? -1) > 0)
        {
            Skins.Add(new SerializableSkin { SkinType = SkinType.HEAD, ItemId = drarovio.Customization.Hat ?? default(int) });
        }

        if ((drarovio.Customization.Mask ?? -1) > 0)
        {
            Skins.Add(new SerializableSkin { SkinType = SkinType.FACE, ItemId = drarovio.Customization.Mask ?? default(int) });
        }

        if ((drarovio.Customization.Accessory ?? -1) > 0)
        {
            Skins.Add(new SerializableSkin { SkinType = SkinType.ACCESSORY, ItemId = drarovio.Customization.Accessory ?? default(int) });
        }

        if ((drarovio.Customization.Background ?? -1) > 0)
        {
            Background = drarovio.Customization.Background ?? default(int);
        }

        Health = 100f;
        Happiness = 100f;
        Hungriness = 100f;
        Energy = 100f;
        Weight = 0;
        WeightTendency = 0;
        Dirtiness = 0;
        DirtinessTendency = 0;
        Kindness = 0;
        Malice = 0;
        Beauty = 0;
        Evolution = 0;

        ConsecutivDays = 0;

        CheckDeletedItems();
    }


    public void FromLocal(LocalSave.PbLocalSave.Types.PbPet pbPet)
    {
        Uid = pbPet.Uid;
        Name = pbPet.Name;

        DrarovioTypeId = pbPet.DrarovioTypeId;
        EvolutionTypeId = pbPet.EvolutionId;

        Evolution = pbPet.Evolution;
        Age = pbPet.Age;

        SaveDate = !string.IsNullOrEmpty(pbPet.SaveDate) ? DateTime.Parse(pbPet.SaveDate) : DateTime.Now;
        // An empty StartDate string falls back to DEPRECATEDStartDate, read as a DateTime binary
        // value.
        StartDate = !string.IsNullOrEmpty(pbPet.StartDate) ? DateTime.Parse(pbPet.StartDate) : DateTime.FromBinary(pbPet.DEPRECATEDStartDate);
        LastGiftDate = !string.IsNullOrEmpty(pbPet.GiftDate) ? DateTime.Parse(pbPet.GiftDate) : DateTime.Now;
        ConsecutivDays = pbPet.GiftConsecutiv;

        // ToList copies the repeated field into a fresh list, so later edits do not write into the
        // protobuf object.
        States = pbPet.States.ToList<int>();

        Weight = pbPet.Weight;
        Dirtiness = pbPet.Dirtiness;
        DirtinessTendency = pbPet.DirtinessTendency;
        WeightTendency = pbPet.WeightTendency;

        Beauty = pbPet.Beauty;
        Kindness = pbPet.Kindness;
        Malice = pbPet.Malice;

        Energy = pbPet.Energy;
        Happiness = pbPet.Happiness;
        Health = pbPet.Health;
        Hungriness = pbPet.Hungriness;
        PooPositions = pbPet.PooPositions.ToList().ConvertAll<SerializableVector3>(p => new SerializableVector3(p.X, p.Y, p.Z));

        // Stored skin type ints are cast straight back to SkinType, mirroring the int cast in
        // ToLocal.
        Skins = pbPet.Skins.ToList().ConvertAll<SerializableSkin>(s => new SerializableSkin { SkinType = (SkinType)s.Type, ItemId = s.ItemId });

        BottomLeftDecoration = pbPet.BottomLeftDecoration;
        BottomRightDecoration = pbPet.BottomRightDecoration;
        TopLeftDecoration = pbPet.TopLeftDecoration;
        TopRightDecoration = pbPet.TopRightDecoration;

        Background = pbPet.Background;

        if (pbPet.Refusals != null) Refusals = pbPet.Refusals.ToList().ConvertAll(r => new PetRefusal
        {
            Bontarian = r.Bontarian,
            Date = r.Date,
            DesireType = (PetDesireManager.DesireType)r.DesireType
        });

        PooItemId = pbPet.PooItemId;
        Likes = pbPet.Likes;

        // Runs after every field is filled, so the local save is checked against the current item
        // catalogue on every load.
        CheckDeletedItems();
    }

    public LocalSave.PbLocalSave.Types.PbPet ToLocal()
    {
        // Protobuf string setters reject null, so a missing Uid is saved as an empty string.
        if (Uid == null)
        {
            Uid = string.Empty;
        }

        // Repeated fields are read-only, so the lists are added through collection initializers;
        // dates use the same format as ToNetwork, but with the current culture.
        return new LocalSave.PbLocalSave.Types.PbPet
        {
            Uid = Uid,
            Name = Name,

            DrarovioTypeId = DrarovioTypeId,
            EvolutionId = EvolutionTypeId,

            Evolution = Evolution,
            Age = Age,

            StartDate = StartDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"),
            SaveDate = SaveDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"),
            GiftDate = LastGiftDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"),
            GiftConsecutiv = ConsecutivDays,

            Weight = Weight,
            Dirtiness = Dirtiness,
            DirtinessTendency = DirtinessTendency,
            WeightTendency = WeightTendency,

            Kindness = Kindness,
            Malice = Malice,

            Energy = Energy,
            Happiness = Happiness,
            Health = Health,
            Hungriness = Hungriness,
            Beauty = Beauty,

            States = { States },

            PooPositions = { PooPositions.ConvertAll<LocalSave.PbLocalSave.Types.PbPet.Types.PooPosition>(p => new LocalSave.PbLocalSave.Types.PbPet.Types.PooPosition { X = p.X, Y = p.Y, Z = p.Z }) },
            Skins = { Skins.ConvertAll<LocalSave.PbLocalSave.Types.PbPet.Types.Skin>(s => new LocalSave.PbLocalSave.Types.PbPet.Types.Skin { Type = (int)s.SkinType, ItemId = s.ItemId }) },

            BottomLeftDecoration = BottomLeftDecoration,
            BottomRightDecoration = BottomRightDecoration,
            TopLeftDecoration = TopLeftDecoration,
            TopRightDecoration = TopRightDecoration,

            Refusals = { Refusals.ConvertAll(r => new LocalSave.PbLocalSave.Types.PbPet.Types.Refusal { Bontarian = r.Bontarian, Date = r.Date, DesireType = (int)r.DesireType }) },

            PooItemId = PooItemId,
            Likes = Likes,
            Background = Background
        };
    }


    /// <summary>
    /// Called at the end of every import. Skins whose ItemId is missing from ItemManager.ItemsInfos
    /// are dropped; an unknown background or poo item falls back to the PetSettings default and an
    /// unknown decoration to 0.
    /// </summary>
    private void CheckDeletedItems()
    {
        List<SerializableSkin> skinToDelete = new List<SerializableSkin>();

        // Unknown skins are gathered first and removed afterwards, since removing from Skins
        // during ForEach would throw InvalidOperationException.
        Skins.ForEach(s => { if (!ItemManager.Instance.ItemsInfos.ContainsKey(s.ItemId)) { skinToDelete.Add(s); } });

        skinToDelete.ForEach(s => Skins.Remove(s));

        // The default ids are used as given, without checking that ItemManager knows them.
        if (!ItemManager.Instance.ItemsInfos.ContainsKey(Background))
        {
            Background = PetSettingsHandler.Instance.PetSettings.DefaultBackgroundItemId;
        }

        if (!ItemManager.Instance.ItemsInfos.ContainsKey(PooItemId))
        {
            PooItemId = PetSettingsHandler.Instance.PetSettings.DefaultPooItemId;
        }

        // 0 is set even when 0 is not in ItemsInfos, so an empty slot stays 0 on later loads.
        if (!ItemManager.Instance.ItemsInfos.ContainsKey(BottomLeftDecoration))
        {
            BottomLeftDecoration = 0;
        }

        if (!ItemManager.Instance.ItemsInfos.ContainsKey(BottomRightDecoration))
        {
            BottomRightDecoration = 0;
        }

        if (!ItemManager.Instance.ItemsInfos.ContainsKey(TopLeftDecoration))
        {
            TopLeftDecoration = 0;
        }

        if (!ItemManager.Instance.ItemsInfos.ContainsKey(TopRightDecoration))
        {
            TopRightDecoration = 0;
        }
    }
}
