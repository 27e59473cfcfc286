/*
 * Declares two enums listing the same 23 succulent names in the same order, so an Achievement and
 * a PlantType with the same integer value carry the same name. A requirement pairs a list of plant
 * types with a total count, and GoalInfo holds a single private string.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Achievement
{
    AEONIUM,
    ECHEVERIA_GLAUCA,
    PACHYPHYTUM_FITTKAUI,
    ALOE_VERA,
    PACHYPHYTUM_GLUTINICAULE,
    PACHYPHYTUM_HOOKERI,
    SEMPERVIVUM,
    ALOE_BLUE_ELF,
    KALANCHOE_ROTUNDIFOLIA,
    ECHEVERIA_LOLA,
    SEDUM_PACHYPHYLLUM,
    AGAVE_BLUE_GLOW,
    KALANCHOE_THRYSIFLORA,
    ECHEVERIA_RUNYONI,
    CHEIRIDOPSIS_DENTICULATA,
    HAWORTHIA_ATTENUATA,
    SENECIO_SERPENS,
    AGAVE_MACROACANTHA,
    FENESTRARIA_AURANTIACA,
    SEDUM_MORGANIANUM,
    PACHYPHYTUM_MOONSTONES,
    SENECIO_ROWLEYANUS,
    LITHOPS_OPTICA_RUBRA
}

/// <summary>
/// Keep this order in step with Achievement if values are cast between the two, since each name's
/// integer comes from its position.
/// </summary>
public enum PlantType
{
    AEONIUM,
    ECHEVERIA_GLAUCA,
    PACHYPHYTUM_FITTKAUI,
    ALOE_VERA,
    PACHYPHYTUM_GLUTINICAULE,
    PACHYPHYTUM_HOOKERI,
    SEMPERVIVUM,
    ALOE_BLUE_ELF,
    KALANCHOE_ROTUNDIFOLIA,
    ECHEVERIA_LOLA,
    SEDUM_PACHYPHYLLUM,
    AGAVE_BLUE_GLOW,
    KALANCHOE_THRYSIFLORA,
    ECHEVERIA_RUNYONI,
    CHEIRIDOPSIS_DENTICULATA,
    HAWORTHIA_ATTENUATA,
    SENECIO_SERPENS,
    AGAVE_MACROACANTHA,
    FENESTRARIA_AURANTIACA,
    SEDUM_MORGANIANUM,
    PACHYPHYTUM_MOONSTONES,
    SENECIO_ROWLEYANUS,
    LITHOPS_OPTICA_RUBRA
}


public struct requirement
{
    public List<PlantType> type;
    public int totalNumberRequired;
}

public struct GoalInfo
{
    private string playerGoal;
}
