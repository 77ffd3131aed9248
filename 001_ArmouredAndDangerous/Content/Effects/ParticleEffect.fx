// Placeholder for the missing point-sprite particle shader (cParticle, which uses Techniques[0]).
// It declares every parameter the code sets, with the type the code passes, and one technique;
// PlaceholderEffectProcessor (stubs/PlaceholderEffects) turns it into a plain textured effect:
// World * View * Projection, SpriteTexture at TEXCOORD0. The rotation and view scale are kept but not used.

float4x4 World;
float4x4 View;
float4x4 Projection;
texture SpriteTexture;
float rotateAngle;
float ViewScale;

sampler SpriteSampler = sampler_state { Texture = <SpriteTexture>; };

technique PointSprites { pass P0 { } }
