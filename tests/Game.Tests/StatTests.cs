using System.Collections.Generic;
using Xunit;

public class StatTests
{
    [Fact]
    public void Modifier_applies_flat_then_multi_and_combines_additively_or_compounding()
    {
        Assert.Equal(18f, new Modifier(5f, 0.2f).Apply(10f), 4);

        Modifier additive = new Modifier(0f, 0.2f).CombineAdditive(new Modifier(1f, 0.3f));
        Assert.Equal(1f, additive.flat, 4);
        Assert.Equal(0.5f, additive.multi, 4);

        Modifier compounding = new Modifier(0f, 0.2f).CombineMultiplicitive(new Modifier(1f, 0.3f));
        Assert.Equal(1f, compounding.flat, 4);
        Assert.Equal(0.56f, compounding.multi, 4);

        // Scaling makes a new modifier; the original keeps its values and raises nothing.
        Modifier original = new Modifier(5f, 0.2f);
        int raised = 0;
        original.on_changed += () => raised++;
        Modifier scaled = original * 3f;
        Assert.Equal(15f, scaled.flat, 4);
        Assert.Equal(0.6f, scaled.multi, 4);
        Assert.Equal(5f, original.flat, 4);
        Assert.Equal(0, raised);
    }

    [Fact]
    public void Stat_adds_every_flat_before_compounding_every_multi_and_removal_undoes_one()
    {
        Stat stat = new Stat(10f);
        Modifier plus_five_and_20_percent = new Modifier(5f, 0.2f);
        Modifier plus_50_percent = new Modifier(0f, 0.5f);
        Modifier plus_two = new Modifier(2f, 0f);

        stat.ApplyModifier(plus_five_and_20_percent);
        Assert.Equal(18f, stat.value, 4);
        stat.ApplyModifier(plus_50_percent);
        Assert.Equal(27f, stat.value, 4);
        // A later flat still lands before every multi: (10 + 5 + 2) * 1.2 * 1.5.
        stat.ApplyModifier(plus_two);
        Assert.Equal(30.6f, stat.value, 4);

        stat.RemoveModifier(plus_five_and_20_percent);
        Assert.Equal(18f, stat.value, 4);

        // The same modifier twice counts twice, and one removal takes off one copy.
        stat.ApplyModifier(plus_two);
        Assert.Equal(21f, stat.value, 4);
        stat.RemoveModifier(plus_two);
        Assert.Equal(18f, stat.value, 4);

        // A new base goes under the modifiers; base_value stays unmodified.
        stat.ChangeBase(20f);
        Assert.Equal(20f, stat.base_value, 4);
        Assert.Equal(33f, stat.value, 4);
        Assert.Equal(33f, (float)stat, 4);
    }

    [Fact]
    public void Stat_raises_on_changed_for_every_value_change_and_on_base_changed_only_for_the_base()
    {
        Stat stat = new Stat(10f);
        List<float> changed = new List<float>();
        List<float> base_changed = new List<float>();
        stat.on_changed += s => changed.Add(s.value);
        stat.on_base_changed += s => base_changed.Add(s.base_value);
        Modifier modifier = new Modifier(1f, 0f);

        stat.ApplyModifier(modifier);
        // A change inside an applied modifier reaches the stat's listeners with the new value.
        modifier.SetFlat(4f);
        stat.ChangeBase(20f);
        stat.RemoveModifier(modifier);
        // Once removed, the modifier no longer reaches the stat.
        modifier.SetFlat(7f);

        Assert.Equal(new List<float> { 11f, 14f, 24f, 20f }, changed);
        Assert.Equal(new List<float> { 20f }, base_changed);
    }

    [Fact]
    public void ResourceStat_holds_its_amount_between_zero_and_max()
    {
        ResourceStat health = new ResourceStat(100f);
        int resource_changes = 0;
        health.resource_on_changed += h => resource_changes++;
        Assert.True(health.IsFull());
        Assert.Equal(100f, health.value, 4);

        health.SubtractResource(30f);
        Assert.Equal(70f, health.value, 4);
        Assert.Equal(0.7f, health.percent, 4);
        Assert.False(health.IsFull());
        // As a float a ResourceStat is its current amount; read as a Stat it is max.
        Assert.Equal(70f, (float)health, 4);
        Assert.Equal(100f, (float)(Stat)health, 4);

        // Max follows the stat's base and modifiers; the current amount stays until set.
        health.ApplyModifier(new Modifier(0f, 1f));
        Assert.Equal(200f, health.max, 4);
        Assert.Equal(70f, health.value, 4);
        health.SetResource(health.max);
        Assert.True(health.IsFull());
        health.SetResource(500f);
        Assert.Equal(200f, health.value, 4);

        health.SubtractResource(250f);
        Assert.Equal(0f, health.value, 4);
        Assert.True(health.IsEmpty());
        Assert.Equal(4, resource_changes);
    }
}
