/*
 * Checks the measurements item selector in three ways. It reads the XAML of ItemSelectorWindow and
 * the step controls it places to confirm their lists bind IsSelected both ways. It reads
 * ItemSelectorViewModel's IL through MethodCalls to confirm its start reaches the item-set search.
 * It maps a server configuration DTO through ConfigurationMasterMapper and compares each field.
 * MainMenuTests.RepositoryRoot locates the source folder.
 */
using System.Text.RegularExpressions;
using OMS.Measurements.Mappers;
using OMS.Models.Measurements.Models;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.Measurements;

public class ConfigurationMasterTests
{
    // Each step control the item selector places shows its values in a list that writes their IsSelected, which the steps'
    // HasSelectedItems reads for Next and Save.
    [Fact]
    public void Each_step_list_of_the_item_selector_picks_its_values()
    {
        var folder = Path.Combine(MainMenuTests.RepositoryRoot(), "OMS.Measurements", "UserControls");
        // The regex takes each local: control tag in the window and reads that control's own XAML
        // from the same folder. It keeps only controls whose ListBox binds ItemSource of the
        // element named root, and exactly three must be found.
        var lists = Regex.Matches(File.ReadAllText(Path.Combine(folder, "ItemSelectorWindow.xaml")), @"<local:(\w+) ")
            .Select(control => File.ReadAllText(Path.Combine(folder, control.Groups[1].Value + ".xaml")))
            .Where(xaml => xaml.Contains("<ListBox ItemsSource=\"{Binding ItemSource, ElementName=root}\"")).ToList();

        Assert.Equal(3, lists.Count);
        Assert.All(lists, xaml => Assert.Contains("<Setter Property=\"IsSelected\" Value=\"{Binding IsSelected, Mode=TwoWay}\" />", xaml));
    }

    // Sale order "Open item selector" hands no item sets: the selector's start then offers the sets that the first
    // commit's set search finds.
    [Fact]
    public void The_item_selector_opened_with_no_sets_searches_them()
    {
        // MethodCalls inspects the built assembly, so the call is found without running the view
        // model; the using statement disposes it.
        using var calls = new MethodCalls("OMS.Measurements.dll");

        // Reached lists the calls made from InitializeInternal, and the test needs only one named
        // SearchItemsSetsAsync.
        Assert.Contains(calls.Reached(calls.Type("OMS.Measurements.ViewModels.ItemSelectorViewModel"), "InitializeInternal"), call => call.Name == "SearchItemsSetsAsync");
    }

    // The item selector reads its steps and, per item set and item, the dimension values it may offer.
    [Fact]
    public void Server_configuration_maps_to_steps_and_values_per_set_and_item()
    {
        var dto = new ConfigurationMasterDto
        {
            Name = "Door",
            CanMultiSelectValues = true,
            Steps =
            {
                new ConfigurationMasterStepDto
                {
                    // The first step has a dimension and one value. The second has neither, to
                    // check that the mapper keeps nulls rather than making empty objects.
                    GeneralStepName = "Width", GeneralStepOrder = 1, Required = true,
                    Dimension = new DimensionDto { Id = 3, ShortName = "W", Order = 2 },
                    DimensionValues = new List<DimensionValueDto> { new() { Id = 30, Value = "36 in", ShortValue = "36", DimensionId = 3 } }
                },
                new ConfigurationMasterStepDto { GeneralStepName = "Notes", GeneralStepOrder = 2 }
            },
            ValueSets = new List<SetDimensionsDto>
            {
                new()
                {
                    ItemSetId = 10,
                    Dimensions = new List<ItemsDimensionsDto>
                    {
                        new() { ItemId = 100, Dimensions = new List<DimensionValueDto> { new() { Id = 30, Value = "36 in", DimensionId = 3, ItemId = 100 } } },
                        new() { ItemId = 101, Dimensions = null }
                    }
                }
            }
        };

        // The asserts show the dimension's ShortName mapped to the model's Name and a value's
        // Value mapped to its Name.
        var model = new ConfigurationMasterMapper().Map(dto);

        Assert.Equal("Door", model.Name);
        Assert.True(model.CanMultiSelectValues);
        Assert.Equal(new[] { "Width", "Notes" }, model.Steps.Select(s => s.GeneralStepName));
        Assert.Equal("W", model.Steps[0].Dimension!.Name);
        Assert.Equal("36 in", model.Steps[0].DimensionValues.Single().Name);
        Assert.Null(model.Steps[1].Dimension);
        Assert.Null(model.Steps[1].DimensionValues);

        // Item 101's null dimensions stay null in the model, and item 100's single value keeps its
        // DimensionId of 3.
        var set = Assert.Single(model.ValueSets);
        Assert.Equal(10, set.ItemSetId);
        Assert.Equal(new long?[] { 100, 101 }, set.Dimensions!.Select(d => d.ItemId));
        Assert.Equal(3, set.Dimensions![0].Dimensions!.Single().DimensionId);
        Assert.Null(set.Dimensions[1].Dimensions);
    }
}
